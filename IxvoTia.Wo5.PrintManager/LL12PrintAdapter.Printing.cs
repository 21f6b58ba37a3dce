/*
 * Runs one report job through the LL engine and maps its outcome to a KitPrintJobResult. After a
 * stationery check, data preparation and temp-file creation, the job takes one of three paths. A
 * store-only mode opens the designer and stores the project. The normal mode prints or exports
 * each copy and then handles the email, PDF or Excel output. Mode -2 renders into a preview
 * control. For email, a one-shot DrawObject handler copies the resolved mail parameters into the
 * shared MMessage, and the output-reading branches fill Output, which PerformVirtualPrintJob hands
 * back under a lock. Cleanup of the callback, the message, the engine print and the temp files
 * runs in finally blocks, and engine exceptions are rewrapped with their text and stack trace.
 */
using combit.ListLabel12;
using IxvoTia.OfficeKit.ErrorHandling;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.LifetimeServices;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using IxvoTia.OfficeKit.Printing;
using IxvoTia.OfficeKit.RemoteLoader;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Printing;
using System.Net.Mail;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using ListLabel = IxvoTia.combit.ListLabel12.ListLabel;


namespace IxvoTia.Wo5.PrintManager
{
    internal sealed partial class LL12PrintAdapter : KITDisposableMarshalByRefObject, IPrintAdapter, IKitServiceService, IPrintServiceInfos, IPlugin, IPluginEqualityHandling, IKitLifetimeHandling, IWin32Window
    {
        /// <summary>
        /// RaiseFileEvents is passed on to temp-file creation, storing and removal, and StoreOutput
        /// makes the PDF and Excel branches read the exported file into Output. Feedback is not
        /// read in this body. Returns PrintFailed when the stationery warning is declined,
        /// EnsurePrintData failures unchanged, NoErrorInfoSinceRemoting for store-only, preview,
        /// preview-control or failed temp-file creation, and Printed otherwise.
        /// </summary>
        internal KitPrintJobResult PerformPrintJobImp(OperationThread.IOperationFeedback Feedback, bool RaiseFileEvents, bool StoreOutput)
        {
            // The outer try/finally makes EnsureLogFileRights.SetNeededRights run after every
            // exit, including early returns and rethrown exceptions.
            try
            {
                // Exceptions rethrown or wrapped by the inner handler end up in the catch below. A
                // wrapped one is a plain System.Exception, so it passes through there unchanged
                // unless the stationery is invalid.
                try
                {
                    // When the owning manager reports invalid stationery pages, the user is warned
                    // that output may be faulty or impossible and is asked whether to try anyway.
                    // Answering No ends the job with PrintFailed before any data or temp files are
                    // prepared.
                    if (Owner != null && !((LL12PrintManager)Owner).PagesValid)
                    {
                        if (DialogResult.No == MessageBox.Show(DialogOwner, string.Format("Ihr Briefpapier muss migriert werden!{0}Die Ausgabe könnte fehlerhaft oder nicht möglich sein!{0}{0}Wollen Sie es trotzdem versuchen?", Environment.NewLine), "Briefpapier - Warnung",  MessageBoxButtons.YesNo,  MessageBoxIcon.Warning))
                            return KitPrintJobResult.PrintFailed;
                    }

                    KitPrintJobResult Result;
                    // Default settings are reloaded only when the job owner or target changed since the
                    // last run.
                    if (PrintJobOwnerChanged)
                        GetDefaultSettings();

                    // A failed EnsurePrintData result is returned as is. Success (data ready) goes
                    // on to the output path.
                    switch (Result = EnsurePrintData())
                    {
                        // These four outcomes end the job before any temp files exist, so none of
                        // the cleanup below is needed.
                        case KitPrintJobResult.LL_Error:
                        case KitPrintJobResult.NoData:
                        case KitPrintJobResult.CanceledByUser:
                        case KitPrintJobResult.PrintFailed:
                            return Result;

                        // Any other EnsurePrintData result counts as data being ready.
                        default:
                            // The cleanup try/finally is only entered after CreateTempFiles
                            // succeeds. If creation fails, the job returns
                            // NoErrorInfoSinceRemoting at once and RemoveTempFiles is not called.
                            if (CreateTempFiles(RaiseFileEvents))
                            {
                                // The outer try/finally always runs the cleanup: it detaches the
                                // mail callback, disposes MMessage, ends an open engine print and
                                // deletes the temp files. The inner try converts exceptions.
                                try
                                {
                                    try
                                    {
                                        // General engine options are applied before any
                                        // mode-specific setup, so both the store-only path and the
                                        // print path start from them.
                                        SetGeneralOptions(LL);

                                        // A PrintMode of -1 selects the store-only branch. Nothing
                                        // is printed here: the designer opens and the edited
                                        // project is stored.
                                        if (Setup.PrintMode == (LlPrintMode)(-1))
                                        {
                                            #region Only Store

                                            // The type test skips a null ExportPlugin. The
                                            // defaults set here only give the designer's mail and
                                            // fax parameters a starting value.
                                            if (Setup.ExportPlugin is string)
                                            {
                                                switch (Setup.ExportPlugin)
                                                {
                                                    case "EMAIL":
                                                        {
                                                            object Email;
                                                            // Only the presence of the extra-settings entry is
                                                            // checked. The retrieved object is not used, and the
                                                            // parameter is set to the variable name with the
                                                            // Local flag.
                                                            if (PrintJobInfos.ExtraSettings.TryGetValue("Dokument.Fremddaten", out Email))
                                                            {
                                                                const string DefaultKey = "Dokument.Fremddaten.Email";
                                                                LL.Core.LlSetDefaultProjectParameter("LL.MAIL.To", DefaultKey, LlProjectParameterFlag.Local);
                                                            }

                                                            object EigenEmail;
                                                            if (PrintJobInfos.ExtraSettings.TryGetValue("Dokument.Eigendaten", out EigenEmail))
                                                            {
                                                                const string DefaultKey = "Dokument.Eigendaten.Email";
                                                                LL.Core.LlSetDefaultProjectParameter("LL.MAIL.From", DefaultKey, LlProjectParameterFlag.Local);
                                                            }
                                                        }
                                                        break;

                                                    case "MSFAX":
                                                    case "FAX":
                                                        {
                                                            object Fremddaten;
                                                            if (PrintJobInfos.ExtraSettings.TryGetValue("Dokument.Fremddaten", out Fremddaten))
                                                            {
                                                                // With {0} replaced by Dokument.Fremddaten, the
                                                                // default becomes an engine formula over that
                                                                // object's Firma, Vorname and Nachname fields. It is
                                                                // set with the Value flag, like the other fax
                                                                // defaults.
                                                                string DefaultKey = string.Format("Atrim$({0}.Firma + If (IsNullOrEmpty ('Dokument.Fremddaten.Firma'), '', ', ') + {0}.Vorname + ' ' + {0}.Nachname)", "Dokument.Fremddaten");
                                                                LL.Core.LlSetDefaultProjectParameter("LL.FAX.RecipName", DefaultKey, LlProjectParameterFlag.Value);

                                                                // For example, this yields the formula
                                                                // "Dokument.Fremddaten.Fax" as the default recipient
                                                                // number.
                                                                DefaultKey = string.Format("{0}.Fax", "Dokument.Fremddaten");
                                                                LL.Core.LlSetDefaultProjectParameter("LL.FAX.RecipNumber", DefaultKey, LlProjectParameterFlag.Value);
                                                            }

                                                            object Eigendaten;
                                                            if (PrintJobInfos.ExtraSettings.TryGetValue("Dokument.Eigendaten", out Eigendaten))
                                                            {
                                                                // The sender name is built from the own data's
                                                                // Vorname and Nachname, and the sender company from
                                                                // its Firma field.
                                                                string DefaultKey = string.Format("Atrim$({0}.Vorname + ' ' + {0}.Nachname)", "Dokument.Eigendaten");
                                                                LL.Core.LlSetDefaultProjectParameter("LL.FAX.SenderName", DefaultKey, LlProjectParameterFlag.Value);

                                                                DefaultKey = string.Format("{0}.Firma", "Dokument.Eigendaten");
                                                                LL.Core.LlSetDefaultProjectParameter("LL.FAX.SenderCompany", DefaultKey, LlProjectParameterFlag.Value);
                                                            }
                                                        }
                                                        break;
                                                }
                                            }

                                            // Designer restrictions are applied before LL.Design
                                            // opens the designer.
                                            DesignerProhibits();
                                            // Variables are rebuilt from scratch. With advanced
                                            // data binding they are defined once directly, then
                                            // the done flag is reset so the next
                                            // LL_DefineVariables call starts from the same state,
                                            // and then the data structure pass runs.
                                            Done_LL_DefineVariables = false;
                                            LL.Variables.Clear();
                                            if (LL.AdvancedDataBinding)
                                            {
                                                LL_DefineVariables(null, null);
                                                Done_LL_DefineVariables = false;
                                                LL.ExtraPassDataStructure();
                                            }
                                            // LL.Design blocks until the designer closes.
                                            // StoreTempFiles(false, ...) then stores the project
                                            // through the overload that passes UpdateDesign as
                                            // true.
                                            LL.Design();
                                            StoreTempFiles(false, RaiseFileEvents);
                                            // The return happens inside the try, so the outer
                                            // finally still deletes the temp files. Storing
                                            // therefore has to be complete before this line.
                                            return KitPrintJobResult.NoErrorInfoSinceRemoting;

                                            #endregion
                                        }
                                        else
                                        {
                                            // AutoDestination takes the configured mode here, even
                                            // for -2. The preview-control branch later passes its
                                            // mode explicitly.
                                            LL.AutoDestination = Setup.PrintMode;

                                            try
                                            {
                                                // A null ExportPlugin matches no case and leaves the
                                                // parameters untouched.
                                                switch (Setup.ExportPlugin)
                                                {
                                                    case "EMAIL":
                                                        {
                                                            #region Email

                                                            // A fresh MailMessage is created for each email job.
                                                            // The outer finally disposes it and sets the field
                                                            // back to null.
                                                            MMessage = new MailMessage();

                                                            object TempEmail = null;
                                                            object Fremddaten;
                                                            if (PrintJobInfos.ExtraSettings.TryGetValue("Dokument.Fremddaten", out Fremddaten))
                                                            {
                                                                const string DefaultKey = "Dokument.Fremddaten.Email";
                                                                LL.Core.LlSetDefaultProjectParameter("LL.MAIL.To", DefaultKey, LlProjectParameterFlag.Local);
                                                            }
                                                            // The own data's variables are defined for every job (LL_DefineVariables takes the current own
                                                            // data when the job brings none, as a list print does), so their address is the sender.
                                                            LL.Core.LlSetDefaultProjectParameter("LL.MAIL.From", "Dokument.Eigendaten.Email", LlProjectParameterFlag.Local);
                                                            if (PrintJobInfos.ExtraSettings.TryGetValue("COM.Email", out TempEmail) && TempEmail is string && !string.IsNullOrEmpty((string)TempEmail))
                                                            {
                                                                LL.Core.LlSetDefaultProjectParameter("LL.MAIL.To", string.Format("\"{0}\"", TempEmail.ToString()), LlProjectParameterFlag.Local);
                                                            }
                                                            // The subject override works the same way, using a
                                                            // quoted literal from COM.Email.Subject.
                                                            if (PrintJobInfos.ExtraSettings.TryGetValue("COM.Email.Subject", out TempEmail) && TempEmail is string && !string.IsNullOrEmpty((string)TempEmail))
                                                            {
                                                                LL.Core.LlSetDefaultProjectParameter("LL.MAIL.Subject", string.Format("\"{0}\"", TempEmail.ToString()), LlProjectParameterFlag.Local);
                                                            }
                                                            // This hooks the one-shot DrawObject handler that,
                                                            // while printing, copies the resolved mail
                                                            // parameters into MMessage.
                                                            AddEmailParamsReceiver();

                                                            #endregion
                                                        }
                                                        break;

                                                    case "MSFAX":
                                                    case "FAX":
                                                        {
                                                            object Fremddaten;
                                                            if (PrintJobInfos.ExtraSettings.TryGetValue("Dokument.Fremddaten", out Fremddaten))
                                                            {
                                                                string DefaultKey = string.Format("Atrim$({0}.Firma + If (IsNullOrEmpty ('Dokument.Fremddaten.Firma'), '', ', ') + {0}.Vorname + ' ' + {0}.Nachname)", "Dokument.Fremddaten");
                                                                LL.Core.LlSetDefaultProjectParameter("LL.FAX.RecipName", DefaultKey, LlProjectParameterFlag.Value);

                                                                DefaultKey = string.Format("{0}.Fax", "Dokument.Fremddaten");
                                                                LL.Core.LlSetDefaultProjectParameter("LL.FAX.RecipNumber", DefaultKey, LlProjectParameterFlag.Value);
                                                            }

                                                            object Eigendaten;
                                                            if (PrintJobInfos.ExtraSettings.TryGetValue("Dokument.Eigendaten", out Eigendaten))
                                                            {
                                                                string DefaultKey = string.Format("Atrim$({0}.Vorname + ' ' + {0}.Nachname)", "Dokument.Eigendaten");
                                                                LL.Core.LlSetDefaultProjectParameter("LL.FAX.SenderName", DefaultKey, LlProjectParameterFlag.Value);

                                                                DefaultKey = string.Format("{0}.Firma", "Dokument.Eigendaten");
                                                                LL.Core.LlSetDefaultProjectParameter("LL.FAX.SenderCompany", DefaultKey, LlProjectParameterFlag.Value);
                                                            }
                                                        }
                                                        break;
                                                }


                                                // The -2 mode skips copies and exports and uses the
                                                // preview-control branch in the else below.
                                                if (Setup.PrintMode != (LlPrintMode)(-2))
                                                {
                                                    // Label projects get an offset helper seeded with
                                                    // the engine's current offset. LabelsPerCopy is the
                                                    // first table's row count: for example, 12 rows
                                                    // gives 12. This relies on LL.DataSource being a
                                                    // DataSet.
                                                    if ((Setup.ProjectType & LlProject.Label) == LlProject.Label)
                                                    {
                                                        OffsetHelper = new LabelOffsetHelper();
                                                        OffsetHelper.ShowOffsetDialogEachTime = true;
                                                        OffsetHelper.NextOffset = LL.Core.LlPrintGetOption(LlPrintOption.Offset);
                                                        OffsetHelper.LabelsPerCopy = ((DataSet)LL.DataSource).Tables[0].Rows.Count;
                                                        OffsetHelper.LabelsPerPage = 0;
                                                    }
                                                    else
                                                        OffsetHelper = null;

                                                    // One Print call is made per original copy, and
                                                    // NumberOfActualCopy holds the zero-based index.
                                                    // Variables are cleared and redefined before each
                                                    // copy, the same way as in the store-only branch.
                                                    for (int i = 0; i < PrintJobInfos.NumOfOriginalCopies; i++)
                                                    {
                                                        NumberOfActualCopy = i;
                                                        Done_LL_DefineVariables = false;
                                                        LL.Variables.Clear();
                                                        if (LL.AdvancedDataBinding)
                                                        {
                                                            LL_DefineVariables(null, null);
                                                            Done_LL_DefineVariables = false;
                                                            LL.ExtraPassDataStructure();
                                                        }

                                                        // An EMAIL target forces export mode for this Print
                                                        // call only. The finally restores both
                                                        // AutoDestination and Setup.PrintMode even if
                                                        // printing throws, so the preview check and the
                                                        // final result see the original mode.
                                                        if (string.Equals(Setup.TargetFormat, "EMAIL"))
                                                        {
                                                            LlPrintMode Temp = LL.AutoDestination;
                                                            LL.AutoDestination = LlPrintMode.Export;
                                                            Setup.PrintMode = LlPrintMode.Export;
                                                            try
                                                            {
                                                                LL.Print();
                                                            }
                                                            finally
                                                            {
                                                                LL.AutoDestination = Temp;
                                                                Setup.PrintMode = Temp;
                                                            }

                                                        }
                                                        else
                                                            LL.Print();
                                                        // In preview mode the loop stops after the first
                                                        // copy, whatever NumOfOriginalCopies is.
                                                        if (Setup.PrintMode == LlPrintMode.Preview)
                                                            break;
                                                    }

                                                    // This post-processing runs once, after all copies
                                                    // have been printed.
                                                    switch (Setup.ExportPlugin)
                                                    {
                                                        case "EMAIL":
                                                            {
                                                                // The HTML export's file and path parameters locate
                                                                // the page just written. It becomes the mail body,
                                                                // read with Encoding.Default and sent with Unicode
                                                                // body encoding.
                                                                string File = LL.Core.LlXGetParameter(LlExtensionType.Export, "HTML", "Export.File");
                                                                string Path = LL.Core.LlXGetParameter(LlExtensionType.Export, "HTML", "Export.Path");
                                                                string Pfad = System.IO.Path.Combine(Path, File);

                                                                MMessage.Body = System.IO.File.ReadAllText(Pfad, Encoding.Default);
                                                                MMessage.BodyEncoding = Encoding.Unicode;


                                                                object TempObject = null;
                                                                // TryGetValue leaves TempObject null when the key is
                                                                // missing, and the as-cast gives null for any other
                                                                // type. Both cases start from an empty attachment
                                                                // set.
                                                                PrintJobInfos.ExtraSettings.TryGetValue("COM.Email.Attachments", out TempObject);

                                                                Dictionary<string, byte[]> Attachments = TempObject as Dictionary<string, byte[]>;
                                                                Dictionary<string, byte[]> RealAttachments;
                                                                if (Attachments == null)
                                                                {
                                                                    RealAttachments = new Dictionary<string, byte[]>();
                                                                }
                                                                else
                                                                {
                                                                    // The dialog edits this copy, so the caller's
                                                                    // dictionary stays unchanged, and the two can be
                                                                    // compared afterwards.
                                                                    RealAttachments = new Dictionary<string, byte[]>(Attachments);
                                                                }
                                                                bool Quiet = false;
                                                                object TempBool;
                                                                // Quiet stays false when the key is missing. A
                                                                // present value that is not a bool counts as true.
                                                                if (PrintJobInfos.ExtraSettings.TryGetValue("Export.Quiet", out TempBool))
                                                                {
                                                                    Quiet = TempBool is bool ? (bool)TempBool : true;
                                                                }

                                                                bool LocalLeave = false;
                                                                // Each pass builds a new dialog. A pass repeats only
                                                                // when an SMTP failure leads the user to save edited
                                                                // sending settings.
                                                                while (!LocalLeave)
                                                                {
                                                                    try
                                                                    {
                                                                        using (EmailDialog Dial = new EmailDialog(MMessage, Pfad, GlobalSettings, RealAttachments, Setup.PrintMode == LlPrintMode.Preview))
                                                                        {
                                                                            // In quiet mode a silent TrySend comes first. The
                                                                            // dialog only appears when quiet mode is off or that
                                                                            // send fails.
                                                                            if (!Quiet || !Dial.TrySend())
                                                                            {
                                                                                switch (Dial.ShowDialog(DialogOwner))
                                                                                {
                                                                                    case DialogResult.OK:
                                                                                        // When the dialog closes with OK, the edited
                                                                                        // attachments are compared with the originals using
                                                                                        // reference equality of the byte arrays. A changed
                                                                                        // set is stored under COM.Email.AttachmentsEdit, and
                                                                                        // an unchanged one removes any earlier entry.
                                                                                        if (!OfficeKitHelpers.DicEquals(RealAttachments, Attachments, new OfficeKitHelpers.ContentEqual<byte[]>((First, Second) => object.ReferenceEquals(First, Second))))
                                                                                            PrintJobInfos.ExtraSettings["COM.Email.AttachmentsEdit"] = RealAttachments;
                                                                                        else
                                                                                            PrintJobInfos.ExtraSettings.Remove("COM.Email.AttachmentsEdit");
                                                                                        break;

                                                                                    case DialogResult.Retry:
                                                                                        // Retry is routed through the SmtpException handler
                                                                                        // below, so it leads to the same question about
                                                                                        // editing the sending settings.
                                                                                        throw new SmtpException("Another Loop?");

                                                                                    default:
                                                                                        // Any other dialog result counts as the user not
                                                                                        // sending, which becomes CanceledByUser at the catch
                                                                                        // further down.
                                                                                        throw new LL_User_Aborted_Exception("Benutzer hat Email nicht versendet!");
                                                                                }
                                                                            }
                                                                        }
                                                                        LocalLeave = true;
                                                                    }
                                                                    catch (SmtpException)
                                                                    {
                                                                        // Yes opens the own-data editor, and the loop tries
                                                                        // again only if that editor reports Saved. No, or an
                                                                        // editor that did not save, aborts as a user cancel.
                                                                        switch (MessageBox.Show(DialogOwner, "Wollen Sie jetzt die Email-Versandeinstellungen editieren?", "Email-Versand", MessageBoxButtons.YesNo))
                                                                        {
                                                                            case DialogResult.OK:
                                                                            case DialogResult.Yes:
                                                                                {
                                                                                    KitDialogResult Res = CallAktuelleEigenDaten();
                                                                                    if (Res != KitDialogResult.Saved)
                                                                                        throw new LL_User_Aborted_Exception("Benutzer hat Email nicht versendet!");
                                                                                }
                                                                                break;

                                                                            case DialogResult.No:
                                                                                throw new LL_User_Aborted_Exception("Benutzer hat Email nicht versendet!");

                                                                            default:
                                                                                LocalLeave = true;
                                                                                break;
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                            break;

#region PDF etc.
 
                                                        // The PDF file is read only when StoreOutput is set
                                                        // and the exported file exists. Otherwise Output
                                                        // keeps its earlier value, which
                                                        // PerformVirtualPrintJob sets to null beforehand.
                                                        case "PDF":
                                                            if (StoreOutput)
                                                            {
                                                                string File = LL.Core.LlXGetParameter(LlExtensionType.Export, "PDF", "Export.File");
                                                                string Path = LL.Core.LlXGetParameter(LlExtensionType.Export, "PDF", "Export.Path");

                                                                string Pfad = System.IO.Path.Combine(Path, File);

                                                                if (System.IO.File.Exists(Pfad))
                                                                    Output = System.IO.File.ReadAllBytes(Pfad);
                                                            }
                                                            break;

                                                        // The Excel branch does the same as PDF, but reads
                                                        // the XLS export's file and path parameters.
                                                        case "EXCEL":
                                                            if (StoreOutput)
                                                            {
                                                                string File = LL.Core.LlXGetParameter(LlExtensionType.Export, "XLS", "Export.File");
                                                                string Path = LL.Core.LlXGetParameter(LlExtensionType.Export, "XLS", "Export.Path");

                                                                string Pfad = System.IO.Path.Combine(Path, File);

                                                                if (System.IO.File.Exists(Pfad))
                                                                    Output = System.IO.File.ReadAllBytes(Pfad);
                                                            }
                                                            break;


#endregion
                                                    }
                                                }
                                                else
                                                {
                                                    // The preview control is attached only for this
                                                    // call, and the finally detaches it before the using
                                                    // block disposes it. Print gets PreviewControl mode,
                                                    // this window's Handle and the temp session path,
                                                    // and LlCreateSketch runs afterwards for the same
                                                    // designer file.
                                                    using (ListLabelPreviewControl Pre = new ListLabelPreviewControl())
                                                    {
                                                        LL.PreviewControl = Pre;
                                                        try
                                                        {
                                                            ((ListLabel)LL).Print((object)null, LL.AutoProjectType, LL.AutoDesignerFile, false, LlPrintMode.PreviewControl, (LlBoxType)(-1), Handle, string.Empty, false, GetTempSessionPath());
                                                            LL.Core.LlCreateSketch(LL.AutoProjectType, LL.AutoDesignerFile);
                                                        }
                                                        finally
                                                        {
                                                            LL.PreviewControl = null;
                                                        }
                                                    }
                                                }

                                                // Printer temp files are stored only when output
                                                // completed without one of the exceptions caught
                                                // below.
                                                StorePrinterTempFiles(RaiseFileEvents);
                                            }
                                            catch (LL_User_Aborted_Exception)
                                            {
                                                // A user abort from the engine or from the email
                                                // dialog loop becomes CanceledByUser, and cleanup
                                                // still runs in the outer finally.
                                                return KitPrintJobResult.CanceledByUser;
                                            }
                                            catch (LL_Unknown_Exception)
                                            {
                                                return KitPrintJobResult.LL_Error;
                                            }
                                            catch (LL_No_Printer_Exception)
                                            {
                                                // The no-printer message appears only when the
                                                // system has no installed printers at all. In every
                                                // other case the exception is rethrown to the
                                                // general handler below.
                                                if (PrinterSettings.InstalledPrinters.Count == 0)
                                                {
                                                    MessageBox.Show(DialogOwner, "Vorschau, Druck, PDF und Email sind nur verfügbar," + Environment.NewLine + "wenn Ihr System über mindestens einen installierten Drucker verfügt.", "Berichtsausgabe: Kein Drucker", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                                }
                                                else
                                                    throw;

                                                return KitPrintJobResult.PrintFailed;
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // Exceptions whose type namespace does not start with
                                        // combit pass through unchanged, except AbortException,
                                        // which becomes NoErrorInfoSinceRemoting. Engine
                                        // exceptions are rewrapped so their text survives.
                                        Type Ex = ex.GetType();
                                        if (!Ex.Namespace.StartsWith("combit"))
                                        {
                                            if (ex is ErrorHandler.AbortException)
                                                return KitPrintJobResult.NoErrorInfoSinceRemoting;

                                            throw;
                                        }

                                        string ExText;
                                        // For expression errors, the message is followed by an
                                        // ExpressionError line and one line for each entry
                                        // collected in ExpressionErrors, if that list exists.
                                        if (ex is LL_Expression_Exception)
                                        {
                                            StringBuilder Builder = new StringBuilder();
                                            Builder.AppendFormat("{1}{0}ExpressionError:{0}", Environment.NewLine, ex.Message);
                                            if (ExpressionErrors != null)
                                            {
                                                foreach (string ExpErr in ExpressionErrors)
                                                    Builder.AppendLine(ExpErr);
                                            }
                                            ExText = Builder.ToString();
                                        }
                                        else
                                            ExText = ex.Message;

                                        // The wrapper message is the exception type on the first
                                        // line, followed by the text, a colon and the original
                                        // stack trace.
                                        throw new Exception(string.Format("{1}{0}{2}:{3}", Environment.NewLine, Ex, ExText, ex.StackTrace));
                                    }
                                }
                                finally
                                {
                                    try
                                    {
                                        // The handler is removed here as well, because the
                                        // callback only removes itself when a DrawObject event
                                        // actually fires.
                                        if (_LL != null)
                                            _LL.DrawObject -= OnceOnlyCallback_EmailParams;
                                        if (MMessage != null)
                                            MMessage.Dispose();
                                        MMessage = null;
                                    }
                                    finally
                                    {
                                        // The nested finally makes sure an unfinished engine print
                                        // is ended and the temp files are deleted even if
                                        // disposing the message throws.
                                        if (_LL != null && _LL.Core.IsPrinting)
                                            _LL.Core.LlPrintEnd();

                                        RemoveTempFiles(RaiseFileEvents);
                                    }
                                }

                                // Mode -2 and preview both give NoErrorInfoSinceRemoting, and
                                // every other mode gives Printed. Because PrintMode was restored
                                // after the email export, an email job also ends as Printed.
                                return Setup.PrintMode != (LlPrintMode)(-2) ? (Setup.PrintMode == LlPrintMode.Preview ? KitPrintJobResult.NoErrorInfoSinceRemoting : KitPrintJobResult.Printed) : KitPrintJobResult.NoErrorInfoSinceRemoting;
                            }
                            else
                            {
                                return KitPrintJobResult.NoErrorInfoSinceRemoting;
                            }
                    }
                }
                catch (Exception ex)
                {
                    // With invalid stationery, any exception is replaced by a question. Retry
                    // returns NoErrorInfoSinceRemoting so a different report can be chosen, and
                    // Cancel returns PrintFailed.
                    if (Owner != null && !((LL12PrintManager)Owner).PagesValid)
                    {
                        if (DialogResult.Retry == MessageBox.Show(DialogOwner, string.Format("Die Ausgabe mit dem gewählten Druckbericht{0}ist ohne Migration des Briefpapiers nicht möglich!{0}{0}Wollen Sie es mit einem anderen Druckbericht erneut versuchen?", Environment.NewLine), "Briefpapier - Fehler",  MessageBoxButtons.RetryCancel,  MessageBoxIcon.Error))
                            return KitPrintJobResult.NoErrorInfoSinceRemoting;

                        return KitPrintJobResult.PrintFailed;
                    }

                    // Otherwise the conversion matches the inner handler, except that
                    // AbortException gets no special result here.
                    Type Ex = ex.GetType();
                    if (!Ex.Namespace.StartsWith("combit"))
                        throw;

                    string ExText;
                    if (ex is LL_Expression_Exception)
                    {
                        StringBuilder Builder = new StringBuilder();
                        Builder.AppendFormat("{1}{0}ExpressionError:{0}", Environment.NewLine, ex.Message);
                        if (ExpressionErrors != null)
                        {
                            foreach (string ExpErr in ExpressionErrors)
                                Builder.AppendLine(ExpErr);
                        }
                        ExText = Builder.ToString();
                    }
                    else
                        ExText = ex.Message;

                    throw new Exception(string.Format("{1}{0}{2}:{3}", Environment.NewLine, Ex, ExText, ex.StackTrace));
                }
            }
            finally
            {
                // This runs after every outcome of the job, including thrown exceptions.
                EnsureLogFileRights.SetNeededRights();
            }
        }

        /// <summary>
        /// Loads the own-data editing plugin by ActualEigenDatenCreationID, opens it modally inside
        /// a container that is disposed afterwards, and returns its result. If the plugin cannot be
        /// created, a message is shown and NoChanges is returned, which the SMTP handler treats as
        /// the user not sending.
        /// </summary>
        private KitDialogResult CallAktuelleEigenDaten()
        {
            IModalUIPlugin Plugin = Loader.GetLocalLoader().CreatePluginInstance(ActualEigenDatenCreationID) as IModalUIPlugin;
            if (Plugin != null)
            {
                using (PluginContainer<IModalUIPlugin> Base = new PluginContainer<IModalUIPlugin>((MarshalByRefObject)Plugin))
                {
                    return Base.Plugin.OpenModal();
                }
            }
            else
            {
                MessageBox.Show(DialogOwner, "Bearbeitung der Eigen-Daten konnte nicht geöffnet werden!", "Eigen-Daten");
                return KitDialogResult.NoChanges;
            }
        }

        /// <summary>
        /// Runs a job without file events and with StoreOutput set, then returns whatever the PDF
        /// or Excel branch read into Output. Output is cleared first so data from an earlier job is
        /// never returned. OutputData is null when no export file was read.
        /// </summary>
        public KitPrintJobResult PerformVirtualPrintJob(out byte[] OutputData)
        {
            KitPrintJobResult Result = KitPrintJobResult.Success;
            // The engine object is captured once so the lock is entered and released on the same
            // instance. Callers locking the same engine run one at a time.
            var locker = LL;
            lock (locker)
            {
                Output = null;
                Result = PerformPrintJobImp(null, false, true);
                OutputData = Output;
            }
            return Result;
        }


        /// <summary>
        /// The handler detaches itself first, so it acts on the first DrawObject event of a print
        /// only. Each mail parameter is read in its resolved form and assigned inside its own empty
        /// catch. An empty or invalid address, for example, leaves that field unset and the next
        /// field is still filled.
        /// </summary>
        private void OnceOnlyCallback_EmailParams(object sender, DrawObjectEventArgs e)
        {
            LL.DrawObject -= OnceOnlyCallback_EmailParams;
            if (MMessage != null)
            {
                string TempString = LlPrintGetProjectParameter("LL.MAIL.To", true);
                try
                {
                    // MailAddressCollection.Add accepts a comma-separated list, so a To parameter
                    // can name several recipients.
                    MMessage.To.Add(TempString);
                }
                catch { }

                TempString = LlPrintGetProjectParameter("LL.MAIL.From", true);
                try
                {
                    MMessage.From = new MailAddress(TempString);
                }
                catch { }
                TempString = LlPrintGetProjectParameter("LL.MAIL.ReplyTo", true);
                try
                {
                    MMessage.ReplyTo = new MailAddress(TempString);
                }
                catch { }
                TempString = LlPrintGetProjectParameter("LL.MAIL.CC", true);
                try
                {
                    MMessage.CC.Add(TempString);
                }
                catch { }
                TempString = LlPrintGetProjectParameter("LL.MAIL.BCC", true);
                try
                {
                    MMessage.Bcc.Add(TempString);
                }
                catch { }
                TempString = LlPrintGetProjectParameter("LL.MAIL.Subject", true);
                try
                {
                    MMessage.Subject = TempString;
                }
                catch { }
            }
        }

        /// <summary>
        /// The subscription is removed again either by the callback itself or by the finally in
        /// PerformPrintJobImp, so a job that draws no object leaves no handler behind.
        /// </summary>
        private void AddEmailParamsReceiver()
        {
            LL.DrawObject += OnceOnlyCallback_EmailParams;
        }

        public OperationThread PerformBackgroundPrintJob(OperationThread.IOperationFeedback Feedback)
        {
            // Starts PerformPrintJobImp on an OperationThread without waiting, passing Feedback as
            // the only element of the argument array. The thread object is returned for the caller
            // to observe.
            return OperationThread.PerformOperationNoWait("Hintergrund Druckjob", "Hindergrund Druckjob", TimeSpan.FromSeconds(-1), new PerformPrintJobHandler(PerformPrintJobImp), new object[] { Feedback });
        }



        /// <summary>
        /// Clears Page and deletes the designer file together with its companion files. It then
        /// deletes the temp output directory and the session directory recursively. The file part
        /// only runs when AutoDesignerFile is set.
        /// </summary>
        private void RemoveTempFiles(bool RaiseFileEvents)
        {
            this.Page = null;

            string ReportFile = LL.AutoDesignerFile;
            string OutputDir = GetTempOutputPath();
            string TempDir = GetTempSessionPath();

            if (!string.IsNullOrEmpty(ReportFile))
            {
                // The companion names differ from the designer file only in the last character.
                // For example, Report.lst gives Report.lsv and Report.lsp.
                string ExtensionLessFile = ReportFile.Substring(0, ReportFile.Length - 1);
                string ReportFileV = ExtensionLessFile + "v";
                string ReportFileP = ExtensionLessFile + "p";
                // The session directory also holds a Page file with the designer file's extension,
                // for example Page.lst.
                string TempReportFileP = System.IO.Path.Combine(TempDir, "Page" + System.IO.Path.GetExtension(ReportFile));

                if (System.IO.File.Exists(ReportFile))
                    System.IO.File.Delete(ReportFile);
                if (System.IO.File.Exists(ReportFileV))
                    System.IO.File.Delete(ReportFileV);
                if (System.IO.File.Exists(ReportFileP))
                    System.IO.File.Delete(ReportFileP);
                if (System.IO.File.Exists(TempReportFileP))
                    System.IO.File.Delete(TempReportFileP);
            }

            if (System.IO.Directory.Exists(OutputDir))
                System.IO.Directory.Delete(OutputDir, true);
            if (System.IO.Directory.Exists(TempDir))
            {
                // If the process's current directory is the session directory, it is moved to the
                // parent first, because Windows cannot delete a directory that is in use as the
                // current directory.
                if (Environment.CurrentDirectory == TempDir)
                    Environment.CurrentDirectory = System.IO.Path.GetDirectoryName(TempDir);
                System.IO.Directory.Delete(TempDir, true);
            }
        }

        /// <summary>
        /// Both accessors use a compare-exchange loop instead of a lock. If another thread changed
        /// the handler field between the read and the exchange, CompareExchange returns that newer
        /// value, it differs from Previous, and the combine or remove is retried on top of it.
        /// </summary>
        internal event StoreTempFilesEventHandler StoreTempFilesExt
        {
            add
            {
                StoreTempFilesEventHandler Current = StoreTempFilesExtHandlers;
                StoreTempFilesEventHandler Previous;
                do
                {
                    Previous = Current;
                    StoreTempFilesEventHandler Combined = (StoreTempFilesEventHandler)Delegate.Combine(Previous, value);
                    Current = Interlocked.CompareExchange(ref StoreTempFilesExtHandlers, Combined, Previous);
                } while (!object.ReferenceEquals(Current, Previous));
            }
            remove
            {
                StoreTempFilesEventHandler Current = StoreTempFilesExtHandlers;
                StoreTempFilesEventHandler Previous;
                do
                {
                    Previous = Current;
                    StoreTempFilesEventHandler Reduced = (StoreTempFilesEventHandler)Delegate.Remove(Previous, value);
                    Current = Interlocked.CompareExchange(ref StoreTempFilesExtHandlers, Reduced, Previous);
                } while (!object.ReferenceEquals(Current, Previous));
            }
        }

        /// <summary>
        /// Returns false without reading any file when no handler is subscribed. Otherwise the
        /// designer, preview and printer files that exist are packed into a ReportContainer,
        /// leaving missing ones unset. With several subscribers, the delegate call returns the last
        /// handler's result.
        /// </summary>
        private bool OnStoreTempFilesExt(bool IsNew, bool UpdateDesign, string DesignerFile, string PreviewFile, string PrinterFile)
        {
            if (StoreTempFilesExtHandlers == null)
                return false;

            ReportContainer Con = new ReportContainer();
            if (System.IO.File.Exists(DesignerFile))
                Con.ReportFile = System.IO.File.ReadAllBytes(DesignerFile);
            if (System.IO.File.Exists(PreviewFile))
                Con.PreviewFile = System.IO.File.ReadAllBytes(PreviewFile);
            if (System.IO.File.Exists(PrinterFile))
                Con.PrinterFile = System.IO.File.ReadAllBytes(PrinterFile);

            return StoreTempFilesExtHandlers(this, Con);
        }

        /// <summary>
        /// This overload always passes UpdateDesign as true, which the store-only branch relies on
        /// after the designer closes.
        /// </summary>
        private bool StoreTempFiles(bool IsNew, bool RaiseFileEvents)
        {
            return StoreTempFiles(IsNew, true, RaiseFileEvents);
        }
    }
}
