/*
 * Sets up one print run for the mode in Setup.PrintMode, then publishes variables and watermark
 * objects for the layout. LL_DefinePrintOptions does the per-mode setup: temp paths for preview
 * and file output, blocked viewer actions in preview, and offset handling. In export mode it reads
 * PrintJobInfos.ExtraSettings to build PDF, XLS, HTML-mail or fax export parameters, and opens a
 * save dialog when the target file is not fully given. It then calls LL_DefineVariables, which
 * runs once per job, guarded by Done_LL_DefineVariables, and reads global settings, page
 * dictionaries, own and foreign party data and the watermark texts. Watermark appearance is kept
 * as a pipe-separated parameter string. EditWatermark writes that string through one
 * GetFromWatermarkParameters overload, and DrawWatermark reads it back through the other.
 */
using System;
using System.IO;
using System.Drawing;
using System.Data;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Globalization;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using combit.ListLabel12;
using IxvoTia.combit.ListLabel12;
using IxvoTia.OfficeKit.LifetimeServices;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using static IxvoTia.OfficeKit.Plugin.SettingsManager;
using IxvoTia.OfficeKit.Printing;
using IxvoTia.OfficeKit.Remoting;
using IxvoTia.OfficeKit.Shared;
using IxvoTia.Wo5.PrintManager.Properties;
using IxvoTia.OfficeKit.Logon;

namespace IxvoTia.Wo5.PrintManager
{
#pragma warning disable CA1001 // Add IDisposable to implemented type
    internal sealed partial class LL12PrintAdapter
        : KITDisposableMarshalByRefObject, IPrintAdapter, IKitServiceService, IPrintServiceInfos, IPlugin, IPluginEqualityHandling, IKitLifetimeHandling, IWin32Window
#pragma warning restore CA1001 // Add IDisposable to implemented type
    {
        /// <summary>
        /// Handles the print-options event. Any LL_User_Aborted_Exception thrown while choosing an
        /// export file leaves this method before LL_DefineVariables runs at the end.
        /// </summary>
        private void LL_DefinePrintOptions(object sender, EventArgs e)
        {

            // Modes not listed explicitly fall to the default branch, which applies only the
            // offset handling.
            switch (Setup.PrintMode)
            {
                case LlPrintMode.LL_PRINTMODE_PREVIEW:
                    // Preview and file output both write their temporary data to the folder
                    // returned by EnsureTempOutputPath.
                    LL.Core.LlPreviewSetTempPath(EnsureTempOutputPath());
                    // The numeric viewer action IDs below are blocked only in preview mode; no
                    // other branch calls LlViewerProhibitAction.
                    LL.Core.LlViewerProhibitAction(112);
                    LL.Core.LlViewerProhibitAction(113);
                    LL.Core.LlViewerProhibitAction(115);
                    LL.Core.LlViewerProhibitAction(116);
                    LL.Core.LlViewerProhibitAction(117);
                    // OffsetHelper is optional. Preview, print and the default branch apply it
                    // when set; file, WWW, export, design and no-print modes never do.
                    if (OffsetHelper != null)
                    {
                        OffsetHelper.LLPrint_HandleOffset(LL);
                    }

                    break;
                case LlPrintMode.LL_PRINTMODE_FILE:
                    LL.Core.LlPreviewSetTempPath(EnsureTempOutputPath());
                    break;
                case LlPrintMode.LL_PRINTMODE_PRINT:
                    if (OffsetHelper != null)
                    {
                        OffsetHelper.LLPrint_HandleOffset(LL);
                    }

                    break;
                case LlPrintMode.LL_PRINTMODE_WWW:
                    break;
                case LlPrintMode.LL_PRINTMODE_EXPORT:
                    // Setup.ExportPlugin is compared case-sensitively. An unrecognised value sets
                    // no export format, but variables are still defined afterwards.
                    switch (Setup.ExportPlugin)
                    {
                        case "PDF":
                            // The export format string is set first; the block below then fills in
                            // that format's parameters.
                            LL.Core.LlPrintSetOptionString(2, "PDF");
                            {
                                // The path, file name and quiet flag are collected in locals
                                // instead of being forwarded directly. This lets them be checked,
                                // and replaced by the dialog result, before the final three
                                // parameters are sent.
                                var pdfPath = (string)null;
                                var pdfFileName = (string)null;
                                var exportQuiet = false;
                                // Only keys starting with "PDF" or "Export" are considered. Any
                                // other such key is forwarded unchanged, and a non-string value is
                                // passed as null because of the "as string" conversion.
                                foreach (var item in PrintJobInfos.ExtraSettings)
                                {
                                    if (item.Key.StartsWith("PDF") || item.Key.StartsWith("Export"))
                                    {
                                        switch (item.Key)
                                        {
                                            // SendAsMail is never forwarded to the export
                                            // parameters.
                                            case "Export.SendAsMail":
                                                continue;

                                            case "Export.Path":
                                                // A path value of "*" means the temp output folder.
                                                // For example, Export.Path = "*" makes pdfPath the
                                                // result of EnsureTempOutputPath().
                                                if (string.Equals(item.Value.ToString(), "*"))
                                                {
                                                    pdfPath = EnsureTempOutputPath();
                                                }
                                                else
                                                {
                                                    pdfPath = item.Value as string;
                                                }
                                                continue;

                                            case "Export.File":
                                                pdfFileName = item.Value as string;
                                                continue;

                                            case "Export.Quiet":
                                                // Quiet counts as requested whenever the value is
                                                // non-null. A boxed false or the string "0"
                                                // therefore still sets exportQuiet to true.
                                                exportQuiet = item.Value != null;
                                                continue;

                                            default:
                                                break;
                                        }

                                        LL.Core.LlXSetParameter(LlExtensionType.LL_LLX_EXTENSIONTYPE_EXPORT, "PDF", item.Key, item.Value as string);
                                    }
                                }

                                // The dialog is skipped only when all four conditions hold: quiet,
                                // a non-empty path, a path that exists and a non-empty file name.
                                // For example, quiet with an existing folder but no file name
                                // still opens the dialog.
                                if (!exportQuiet || string.IsNullOrEmpty(pdfPath) || !Directory.Exists(pdfPath) || string.IsNullOrEmpty(pdfFileName))
                                {
                                    using (var saveFileDialog = new SaveFileDialog())
                                    {
                                        if (string.IsNullOrEmpty(pdfPath))
                                        {
                                            // With no path supplied, the last saved PDF folder
                                            // from the application settings is tried. A failure
                                            // reading the settings is ignored and pdfPath stays
                                            // empty.
                                            try { pdfPath = Settings.Default.PDFSaveLocation; }
                                            catch { }
                                        }
                                        // A missing or nonexistent folder falls back to the
                                        // process's current directory, so the dialog always opens
                                        // somewhere valid.
                                        saveFileDialog.InitialDirectory = Directory.Exists(pdfPath) ? pdfPath : Environment.CurrentDirectory;
                                        if (!string.IsNullOrEmpty(pdfFileName))
                                        {
                                            saveFileDialog.FileName = pdfFileName;
                                        }
                                        else
                                        {
                                            // Without a supplied file name, the report name is
                                            // suggested. DefaultExt then adds ".pdf" if the user
                                            // types no extension.
                                            saveFileDialog.FileName = Setup.ReportName;
                                        }
                                        saveFileDialog.DefaultExt = ".pdf";
                                        saveFileDialog.RestoreDirectory = true;
                                        saveFileDialog.Title = "PDF speichern";
                                        saveFileDialog.Filter = "PDF-Dateien|*.pdf";
                                        // The loop repeats until the chosen file either does not
                                        // exist or could be deleted. Cancelling the dialog throws
                                        // LL_User_Aborted_Exception, which ends the whole
                                        // print-options handler.
                                        while (true)
                                        {
                                            var res = saveFileDialog.ShowDialog(DialogOwner);
                                            if (res == DialogResult.OK || res == DialogResult.Yes)
                                            {
                                                try
                                                {
                                                    // The chosen folder is remembered for the next
                                                    // export. The settings are saved on a thread-pool
                                                    // thread, or synchronously if queueing returns
                                                    // false. Any exception here is swallowed so that a
                                                    // settings problem never blocks the export.
                                                    Settings.Default.PDFSaveLocation = Path.GetDirectoryName(saveFileDialog.FileName);
                                                    if (!ThreadPool.QueueUserWorkItem((dummy) =>
                                                    {
                                                        Settings.Default.Save();
                                                    }))
                                                    {
                                                        Settings.Default.Save();
                                                    }
                                                }
                                                catch
                                                {
                                                }
                                            }
                                            else
                                            {
                                                throw new LL_User_Aborted_Exception("PDF-Speichern abgebrochen!");
                                            }
                                            // An existing target is deleted up front, so the
                                            // export writes a fresh file.
                                            if (File.Exists(saveFileDialog.FileName))
                                            {
                                                try
                                                {
                                                    File.Delete(saveFileDialog.FileName);
                                                }
                                                catch
                                                {
                                                    // If deletion fails, OK on the warning box reopens
                                                    // the save dialog through continue, and Cancel
                                                    // aborts the print.
                                                    if (DialogResult.Cancel
                                                        ==
                                                        MessageBox.Show($"Die Datei {Environment.NewLine}{saveFileDialog.FileName}{Environment.NewLine}existiert bereits, kann aber nicht überschrieben werden!{Environment.NewLine}Die Datei wird evtl. gerade von einem anderen Programm benutzt.{Environment.NewLine}{Environment.NewLine}Schließen Sie das Programm und versuchen Sie es erneut,{Environment.NewLine}oder wählen Sie einen anderen Dateinamen.", "PDF speichern", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation))
                                                    {
                                                        throw new LL_User_Aborted_Exception("PDF-Speichern abgebrochen!");
                                                    }
                                                    continue;
                                                }
                                            }
                                            break;
                                        }
                                        // The dialog result replaces any values from
                                        // ExtraSettings, and quiet is forced so the export itself
                                        // does not ask again.
                                        exportQuiet = true;
                                        pdfPath = Path.GetDirectoryName(saveFileDialog.FileName);
                                        pdfFileName = Path.GetFileName(saveFileDialog.FileName);
                                    }
                                }

                                // These three parameters are sent after the loop, so they override
                                // any same-named key forwarded above. Export.Quiet is always "1"
                                // at this point.
                                LL.Core.LlXSetParameter(LlExtensionType.LL_LLX_EXTENSIONTYPE_EXPORT, "PDF", "Export.File", pdfFileName);
                                LL.Core.LlXSetParameter(LlExtensionType.LL_LLX_EXTENSIONTYPE_EXPORT, "PDF", "Export.Path", pdfPath);
                                LL.Core.LlXSetParameter(LlExtensionType.LL_LLX_EXTENSIONTYPE_EXPORT, "PDF", "Export.Quiet", "1");
                            }
                            break;
                        // Follows the same flow as the PDF branch, but with the "EXCEL" key
                        // prefix, the XLSSaveLocation setting and the .xls filter.
                        case "XLS":
                            LL.Core.LlPrintSetOptionString(2, "XLS");
                            {
                                var xlsPath = (string)null;
                                var xlsFileName = (string)null;
                                var exportQuiet = false;
                                foreach (var item in PrintJobInfos.ExtraSettings)
                                {
                                    // The prefix checked here is "EXCEL", not "XLS", while the
                                    // parameters themselves are sent under the "XLS" format name.
                                    if (item.Key.StartsWith("EXCEL") || item.Key.StartsWith("Export"))
                                    {
                                        switch (item.Key)
                                        {
                                            case "Export.SendAsMail":
                                                continue;

                                            case "Export.Path":
                                                if (string.Equals(item.Value.ToString(), "*"))
                                                {
                                                    xlsPath = EnsureTempOutputPath();
                                                }
                                                else
                                                {
                                                    xlsPath = item.Value as string;
                                                }
                                                continue;

                                            case "Export.File":
                                                xlsFileName = item.Value as string;
                                                continue;

                                            case "Export.Quiet":
                                                exportQuiet = item.Value != null;
                                                continue;

                                            default:
                                                break;
                                        }

                                        LL.Core.LlXSetParameter(LlExtensionType.LL_LLX_EXTENSIONTYPE_EXPORT, "XLS", item.Key, item.Value as string);
                                    }
                                }

                                // Uses the same four-part test as the PDF branch to decide whether
                                // the save dialog is needed.
                                if (!exportQuiet || string.IsNullOrEmpty(xlsPath) || !Directory.Exists(xlsPath) || string.IsNullOrEmpty(xlsFileName))
                                {
                                    using (var saveFileDialog = new SaveFileDialog())
                                    {
                                        if (string.IsNullOrEmpty(xlsPath))
                                        {
                                            try { xlsPath = Settings.Default.XLSSaveLocation; }
                                            catch { }
                                        }
                                        saveFileDialog.InitialDirectory = Directory.Exists(xlsPath) ? xlsPath : Environment.CurrentDirectory;
                                        if (!string.IsNullOrEmpty(xlsFileName))
                                        {
                                            saveFileDialog.FileName = xlsFileName;
                                        }
                                        else
                                        {
                                            saveFileDialog.FileName = Setup.ReportName;
                                        }
                                        saveFileDialog.DefaultExt = ".xls";
                                        saveFileDialog.RestoreDirectory = true;
                                        saveFileDialog.Title = "Excel Datei speichern";
                                        saveFileDialog.Filter = "Excel-Dateien|*.xls";
                                        while (true)
                                        {
                                            var res = saveFileDialog.ShowDialog(DialogOwner);
                                            if (res == DialogResult.OK || res == DialogResult.Yes)
                                            {
                                                try
                                                {
                                                    Settings.Default.XLSSaveLocation = Path.GetDirectoryName(saveFileDialog.FileName);
                                                    if (!ThreadPool.QueueUserWorkItem((dummy) =>
                                                    {
                                                        Settings.Default.Save();
                                                    }))
                                                    {
                                                        Settings.Default.Save();
                                                    }
                                                }
                                                catch
                                                {
                                                }
                                            }
                                            else
                                            {
                                                throw new LL_User_Aborted_Exception("PDF-Speichern abgebrochen!");
                                            }
                                            if (File.Exists(saveFileDialog.FileName))
                                            {
                                                try
                                                {
                                                    File.Delete(saveFileDialog.FileName);
                                                }
                                                catch
                                                {
                                                    if (DialogResult.Cancel
                                                        ==
                                                        MessageBox.Show($"Die Datei {Environment.NewLine}{saveFileDialog.FileName}{Environment.NewLine}existiert bereits, kann aber nicht überschrieben werden!{Environment.NewLine}Die Datei wird evtl. gerade von einem anderen Programm benutzt.{Environment.NewLine}{Environment.NewLine}Schließen Sie das Programm und versuchen Sie es erneut,{Environment.NewLine}oder wählen Sie einen anderen Dateinamen.", "Excel Datei speichern", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation))
                                                    {
                                                        throw new LL_User_Aborted_Exception("Excel Datei Speichern abgebrochen!");
                                                    }
                                                    continue;
                                                }
                                            }
                                            break;
                                        }
                                        exportQuiet = true;
                                        xlsPath = Path.GetDirectoryName(saveFileDialog.FileName);
                                        xlsFileName = Path.GetFileName(saveFileDialog.FileName);
                                    }
                                }

                                LL.Core.LlXSetParameter(LlExtensionType.LL_LLX_EXTENSIONTYPE_EXPORT, "XLS", "Export.File", xlsFileName);
                                LL.Core.LlXSetParameter(LlExtensionType.LL_LLX_EXTENSIONTYPE_EXPORT, "XLS", "Export.Path", xlsPath);
                                LL.Core.LlXSetParameter(LlExtensionType.LL_LLX_EXTENSIONTYPE_EXPORT, "XLS", "Export.Quiet", "1");
                            }
                            break;
                        // E-mail output is produced as an HTML export to "temp.htm" in the temp
                        // output folder, always in quiet mode.
                        case "EMAIL":
                            LL.Core.LlPrintSetOptionString(2, "HTML");
                            LL.Core.LlXSetParameter(LlExtensionType.LL_LLX_EXTENSIONTYPE_EXPORT, "HTML", "Export.File", "temp.htm");
                            LL.Core.LlXSetParameter(LlExtensionType.LL_LLX_EXTENSIONTYPE_EXPORT, "HTML", "Export.Path", EnsureTempOutputPath());
                            LL.Core.LlXSetParameter(LlExtensionType.LL_LLX_EXTENSIONTYPE_EXPORT, "HTML", "Export.Quiet", "1");
                            {
                                // Caller settings may add HTML options, but the five Export keys
                                // listed below are skipped. The fixed file, path and quiet values
                                // set above therefore cannot be overridden.
                                foreach (var item in PrintJobInfos.ExtraSettings)
                                {
                                    if (item.Key.StartsWith("HTML") || item.Key.StartsWith("Export"))
                                    {
                                        switch (item.Key)
                                        {
                                            case "Export.SendAsMail":
                                            case "Export.ShowResult":
                                            case "Export.File":
                                            case "Export.Path":
                                            case "Export.Quiet":
                                                continue;

                                            default:
                                                break;
                                        }

                                        LL.Core.LlXSetParameter(LlExtensionType.LL_LLX_EXTENSIONTYPE_EXPORT, "HTML", item.Key, item.Value as string);
                                    }
                                }
                            }
                            break;
                        // Both fax names select the same extension, and no further export
                        // parameters are passed.
                        case "MSFAX":
                        case "FAX":
                            LL.Core.LlPrintSetOptionString(LlPrintOptionString.LL_PRNOPTSTR_EXTENSION, "MSFAX");
                            break;
                        default:
                            break;
                    }
                    break;
                // Design and no-print modes need no output setup; only the variable definition
                // below runs for them.
                case LlPrintMode.LL_PRINTMODE_DESIGN:
                case LlPrintMode.LL_PRINTMODE_NOPRINT:
                    break;
                // Every print mode not named above is treated like print mode and receives the
                // offset handling.
                default:
                    if (OffsetHelper != null)
                    {
                        OffsetHelper.LLPrint_HandleOffset(LL);
                    }

                    break;
            }

            // Calling with two nulls uses LL_DefineVariables' direct-call path. That path returns
            // early once variables are defined, so an event-driven definition earlier in the job
            // is not repeated.
            LL_DefineVariables(null, null);
        }

        /// <summary>
        /// Defines all layout variables; it is called either from the engine's define-variables
        /// event or directly with null arguments.
        /// </summary>
        private void LL_DefineVariables(object sender, DefineElementsEventArgs e)
        {
            // Direct calls skip when variables are already defined. Event calls skip only when the
            // user data is an AutoDefineNewPageEventArgs and definition has already happened; any
            // other event call redefines everything.
            if (sender == null && e == null)
            {
                if (Done_LL_DefineVariables)
                {
                    return;
                }
            }
            else if (e.UserData is AutoDefineNewPageEventArgs && Done_LL_DefineVariables)
            {
                return;
            }

            // The current identity object is published under "Global.Benutzer" through
            // AddFromObject.
            LL.Variables.AddFromObject("Global.Benutzer", PrincipalAccess.CurrentIdentity);

            // One builder is reused for every "Global.Einstellungen." name. The prefix is 21
            // characters long, and i stores that length.
            var sb = new StringBuilder("Global.Einstellungen").Append('.');
            var i = sb.Length;
            LL.Variables.Add(sb.Append("IsTestLicense").ToString(), PrincipalAccess.IsTestLicense);
            // Truncating the length back to i removes the previous suffix. For example,
            // "Global.Einstellungen.IsTestLicense" becomes "Global.Einstellungen." again before
            // the next Append.
            sb.Length = i;
            LL.Variables.Add(sb.Append("IsValidLicense").ToString(), PrincipalAccess.IsValidLicense);
            sb.Length = i;
            LL.Variables.Add(sb.Append("IsPremiumLicense").ToString(), PrincipalAccess.IsPremiumLicense);
            sb.Length = i;
            LL.Variables.Add(sb.Append("NumberOfActualCopy").ToString(), NumberOfActualCopy);
            // Job-supplied settings win when present and of the right type; otherwise the stored
            // settings from SettingsManager are used. This local does not read or fill the
            // _GlobalSettings cache.
            object obj = null;
            if (!PrintJobInfos.ExtraSettings.TryGetValue("Global.Einstellungen", out obj) || !(obj is SettingsDictionaryContainer))
            {
                obj = SettingsManager.GetSettings();
            }
            // Every GlobalSetting enum member becomes one variable named after the member. For
            // example, Document_EigenePerson becomes "Global.Einstellungen.Document_EigenePerson",
            // holding that setting's value from obj.
            foreach (GlobalSetting setting in (GlobalSetting[])Enum.GetValues(typeof(GlobalSetting)))
            {
                sb.Length = i;
                LL.Variables.Add(sb.Append(setting).ToString(), ((SettingsDictionaryContainer)obj)[setting]);
            }

            // With a Page object, its variable dictionary is added under the bare
            // "Global.Einstellungen." prefix, and the ExtraSettings page entries below are not
            // read.
            if (Page != null)
            {
                IDictionary BackgroundDic = Page.GetVarDictionary();
                sb.Length = i;
                LL.Variables.AddFromDictionary(sb.ToString(), BackgroundDic);
            }
            else
            {
                // Without a Page, the border and line dictionaries come from ExtraSettings and are
                // added without a prefix. A stored value that is not an IDictionary makes the cast
                // throw.
                object value;
                if (PrintJobInfos.ExtraSettings.TryGetValue(PageBorderDic, out value))
                {
                    LL.Variables.AddFromDictionary((IDictionary)value);
                }
                if (PrintJobInfos.ExtraSettings.TryGetValue(PageLineDic, out value))
                {
                    LL.Variables.AddFromDictionary((IDictionary)value);
                }

                // These two entries are republished under the names held in
                // VarName_FaltUndLochermarkierungen and VarName_LogoAutomaticSize, each after the
                // global prefix.
                if (PrintJobInfos.ExtraSettings.TryGetValue("Global.Einstellungen.Document_FaltUndLochermarkierungen", out value))
                {
                    sb.Length = i;
                    LL.Variables.Add(sb.Append(VarName_FaltUndLochermarkierungen).ToString(), value);
                }

                if (PrintJobInfos.ExtraSettings.TryGetValue("Global.Einstellungen.Document_Logo_Automatic_Size", out value))
                {
                    sb.Length = i;
                    LL.Variables.Add(sb.Append(VarName_LogoAutomaticSize).ToString(), value);
                }
            }


            // Own-party data is always defined. A supplied Dictionary<string, object> is used
            // as-is; a missing entry or one of any other type is rebuilt from the
            // Document_EigenePerson setting.
            if (PrintJobInfos.ExtraSettings.TryGetValue("Dokument.Eigendaten", out var data))
            {
                if (!(data is Dictionary<string, object> eigenDic))
                {
                    // The setting is unboxed with an int cast, so it must hold a boxed int or this
                    // cast throws.
                    eigenDic = PrintJobPersonEigenFremdHandling.GetEigenDatenDic((int)GlobalSettings[GlobalSetting.Document_EigenePerson], GlobalSettings);
                }

                AddVarsFromDictionary("Dokument.Eigendaten", eigenDic);
            }
            else
            {
                var eigenDic = PrintJobPersonEigenFremdHandling.GetEigenDatenDic((int)GlobalSettings[GlobalSetting.Document_EigenePerson], GlobalSettings);

                AddVarsFromDictionary("Dokument.Eigendaten", eigenDic);
            }


            // Foreign-party data has no fallback. If the entry is missing or not a
            // Dictionary<string, object>, no "Dokument.Fremddaten" variables exist.
            if (PrintJobInfos.ExtraSettings.TryGetValue("Dokument.Fremddaten", out data))
            {
                if (data is Dictionary<string, object> fremdDic)
                {
                    AddVarsFromDictionary("Dokument.Fremddaten", fremdDic);
                }
            }

            // All three watermark objects are always registered, with empty text by default, so
            // layouts can reference them in every job. Only Watermark.Draft gets the edit handler.
            // A supplied value must be a string, or the cast throws.
            if (PrintJobInfos.ExtraSettings.TryGetValue("Watermark.Draft", out var dummy2))
            {
                LL.Variables.AddUserObject("Watermark.Draft", (string)dummy2, DrawWatermark, EditWatermark);
            }
            else
            {
                LL.Variables.AddUserObject("Watermark.Draft", string.Empty, DrawWatermark, EditWatermark);
            }

            if (PrintJobInfos.ExtraSettings.TryGetValue("Watermark.Copy", out dummy2))
            {
                LL.Variables.AddUserObject("Watermark.Copy", (string)dummy2, DrawWatermark);
            }
            else
            {
                // Without an explicit copy text, "Kopie" is shown only when NumberOfActualCopy is
                // greater than zero. For example, copy 0 gets an empty watermark and copy 1 shows
                // "Kopie".
                if (NumberOfActualCopy > 0)
                    LL.Variables.AddUserObject("Watermark.Copy", "Kopie", DrawWatermark);
                else
                    LL.Variables.AddUserObject("Watermark.Copy", string.Empty, DrawWatermark);
            }

            if (PrintJobInfos.ExtraSettings.TryGetValue("Watermark.License", out dummy2))
            {
                LL.Variables.AddUserObject("Watermark.License", (string)dummy2, DrawWatermark);
            }
            else
            {
                LL.Variables.AddUserObject("Watermark.License", string.Empty, DrawWatermark);
            }

            // Special data may be a dictionary, a DataRow or any other object, each published
            // under "Dokument.Spezialdaten" with the matching add method.
            if (PrintJobInfos.ExtraSettings.TryGetValue("Dokument.Spezialdaten", out data))
            {
                if (data is IDictionary)
                {
                    AddVarsFromDictionary("Dokument.Spezialdaten", data as IDictionary);
                }
                else if(data is DataRow)
                {
                    LL.Variables.AddFromDataRow(data as DataRow, "Dokument.Spezialdaten");
                }
                else
                {
                    LL.Variables.AddFromObject("Dokument.Spezialdaten", data);
                }
            }
            // The flag is set only after every step above succeeds. An exception part-way through
            // leaves it false, so the next call defines the variables again.
            Done_LL_DefineVariables = true;
        }

        /// <summary>
        /// Wraps the prefixed dictionary add used for own, foreign and special data.
        /// </summary>
        private void AddVarsFromDictionary(string Prefix, IDictionary Dic)
        {
            LL.Variables.AddFromDictionary(Prefix, Dic);
        }
        /// <summary>
        /// Lazily resolves the global settings in the same order as LL_DefineVariables:
        /// job-supplied container first, then SettingsManager.
        /// </summary>
        public SettingsDictionaryContainer GlobalSettings
        {
            get
            {
                // The first read caches the result in _GlobalSettings. Setting null through the
                // setter makes the next read resolve the settings again.
                if (_GlobalSettings == null)
                {
                    PrintJobInfos.ExtraSettings.TryGetValue("Global.Einstellungen", out object data);
                    if (!(data is SettingsDictionaryContainer))
                    {
                        data = SettingsManager.GetSettings();
                    }
                    _GlobalSettings = (SettingsDictionaryContainer)data;
                }
                return _GlobalSettings;
            }
            set
            {
                _GlobalSettings = value;
            }
        }

        /// <summary>
        /// Draws a watermark user object diagonally across its clip rectangle, from the bottom-left
        /// upward.
        /// </summary>
        private void DrawWatermark(object sender, DrawUserObjectEventArgs e)
        {
            var text = (string)e.Contents;
            // In extended design mode, empty text is replaced by "Watermark(name)" so the object
            // stays visible while editing the layout. In all other modes, empty text draws
            // nothing.
            if (Setup.PrintMode == LlPrintMode.LL_PRINTMODE_DESIGN_EXTENDED)
            {
                if (string.IsNullOrEmpty(text))
                {
                    text = $"Watermark({e.Name})";
                }
            }
            if (!string.IsNullOrEmpty(text))
            {
                // Font, colour and outline settings come from the parameter string that
                // EditWatermark stores, with defaults for missing fields.
                GetFromWatermarkParameters(e.Name, e.Parameters, out FontFamily fontFamily, out float fontSize, out FontStyle fontStyle, out bool outline, out float outlinePercentage, out Color fontColor);
                Font font = null;
                Rectangle rectangle;
                SizeF sSize;
                try
                {
                    font = new Font(fontFamily, fontSize, fontStyle);
                    sSize = e.Graphics.MeasureString(text, font);
                    // The angle is the negated angle between the rectangle's bottom edge and its
                    // diagonal. For example, a 300 x 400 clip has a 500 diagonal, acos(300/500) is
                    // about 53.13 degrees, and the rotation is about -53.13.
                    double diagonalLength = Math.Sqrt(Math.Pow(e.ClipRectangle.Width, 2) + Math.Pow(e.ClipRectangle.Height, 2));
                    double angle = -Math.Acos(e.ClipRectangle.Width / diagonalLength) * 180 / Math.PI;
                    // The origin moves to the left edge, one text height above the bottom.
                    // Rotating there lays the text's baseline area along the diagonal.
                    e.Graphics.TranslateTransform(e.ClipRectangle.X, e.ClipRectangle.Bottom - sSize.Height);
                    e.Graphics.RotateTransform((float)(angle));
                    // The text is centred along the diagonal by half the leftover length. For
                    // example, a 500 diagonal with 300 of measured text width starts the rectangle
                    // at x = 100.
                    var diagonalOverlap = (int)Math.Round((Math.Sqrt(Math.Pow(e.ClipRectangle.Width, 2) + Math.Pow(e.ClipRectangle.Height, 2)) - sSize.Width) / 2);
                    // The rectangle is shifted down by half the text height and sized to the
                    // measured text, rounded up to whole pixels.
                    rectangle = new Rectangle(diagonalOverlap, (int)Math.Round(sSize.Height / 2), (int)Math.Ceiling(sSize.Width), (int)Math.Ceiling(sSize.Height));

                }
                catch (Exception ex)
                {
                    // A failure while creating the font, measuring or transforming shows a message
                    // and draws nothing. The font is released here because the later finally block
                    // is never reached on this path.
                    font?.Dispose();
                    MessageBox.Show(ex.Message, "Wasserzeichen Berechnungs-Fehler");
                    return;
                }
                try
                {
                    // One brush serves both ways of drawing: as the pen colour for the outline, or
                    // as the fill for plain text.
                    using (var bkgBrush = new SolidBrush(fontColor))
                    {
                        if (outline)
                        {
                            // The outline width is a percentage of the text height, with a minimum
                            // of 1. For example, a height of 120 at 2 percent gives 2.4, and a
                            // height of 30 gives 0.6, which is raised to 1.
                            var pen = Math.Max(1, sSize.Height * outlinePercentage / 100f);
                            using (var strFormat = new StringFormat())
                            using (var path = new GraphicsPath())
                            {
                                strFormat.Alignment = StringAlignment.Center;
                                strFormat.LineAlignment = StringAlignment.Center;
                                // The glyph outlines are centred in the rectangle and only
                                // stroked, not filled, which gives hollow lettering.
                                path.AddString(text, font.FontFamily, (int)font.Style, font.Size, rectangle, strFormat);
                                using (var outlinePen = new Pen(bkgBrush, pen))
                                {
                                    e.Graphics.DrawPath(outlinePen, path);
                                }
                            }
                        }
                        else
                        {
                            // Without outlining, the text is filled with the default string format
                            // inside the same rectangle.
                            e.Graphics.DrawString(text, font, bkgBrush, rectangle);
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Wasserzeichen Darstellungsfehler");
                }
                finally
                {
                    // The font is disposed whether drawing succeeded or failed.
                    font.Dispose();
                }
            }
        }

        /// <summary>
        /// Parses "family|size|style|outline|outlinePercent|argbColor". Defaults are set first, so
        /// null or empty parameters yield the defaults for the given name.
        /// </summary>
        private void GetFromWatermarkParameters(string Name, string Parameters, out FontFamily Family, out float FontSize, out FontStyle Style, out bool Outlining, out float OutlineWidthInPercentOfHeight, out Color FontColor)
        {
            // Defaults are a bold generic serif at size 80, outlined at 2 percent of the text
            // height.
            Family = FontFamily.GenericSerif;
            Style = FontStyle.Bold;
            FontSize = 80f;
            Outlining = true;
            OutlineWidthInPercentOfHeight = 2.0f;

            // Only "Watermark.Draft" defaults to red; every other name defaults to dark gray.
            switch (Name)
            {
                case "Watermark.Draft":
                    FontColor = Color.Red;
                    break;
                default:
                    FontColor = Color.DarkGray;
                    break;
            }

            if (!string.IsNullOrEmpty(Parameters))
            {
                // Fields are positional. A field that is empty or fails to parse keeps its
                // default, so "|96" changes only the size.
                var parts = Parameters.Split('|');
                string part;
                // The switch runs from the highest part present down to part 0 through the goto
                // chain. For example, "Arial|72" has two parts, so size 72 and then family Arial
                // are read. More than six parts match no case and leave every value at its
                // default.
                switch (parts.Length)
                {
                    case 6:
                        part = parts[5];
                        if (part != null && int.TryParse(part, out var color))
                        {
                            FontColor = Color.FromArgb(color);
                        }
                        // The colour is parsed as a signed 32-bit ARGB integer, which matches what
                        // the serialising overload writes with ToArgb.
                        goto case 5;
                    case 5:
                        part = parts[4];
                        if (part != null && float.TryParse(part, NumberStyles.Float, CultureInfo.InvariantCulture, out var outlineWidth))
                        {
                            OutlineWidthInPercentOfHeight = outlineWidth;
                        }
                        goto case 4;
                    case 4:
                        part = parts[3];
                        if (part != null && bool.TryParse(part, out var outlining))
                        {
                            Outlining = outlining;
                        }
                        goto case 3;
                    case 3:
                        part = parts[2];
                        if (part != null && int.TryParse(part, out var style))
                        {
                            Style = (FontStyle)style;
                        }
                        goto case 2;
                    case 2:
                        part = parts[1];
                        if (part != null && float.TryParse(part, NumberStyles.Float, CultureInfo.InvariantCulture, out var size))
                        {
                            FontSize = size;
                        }
                        goto case 1;
                    // The size and outline width use the invariant culture, so "2.5" parses the
                    // same in every locale. The style is cast from its integer value.
                    case 1:
                        part = parts[0];
                        if (part != null)
                        {
                            try
                            {
                                // A family name that FontFamily rejects throws, and the catch
                                // keeps the default family.
                                var newFamilie = new FontFamily(part);
                                if (newFamilie != null)
                                {
                                    Family = newFamilie;
                                }
                            }
                            catch
                            {
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Serialises watermark settings into the format read above. Values equal to the defaults
        /// for this name are left empty, so only differences are stored.
        /// </summary>
        private string GetFromWatermarkParameters(string Name, FontFamily fontFamily, float fontSize, FontStyle fontStyle, bool outline, float outlinePercentage, Color fontColor)
        {
            // Passing null parameters yields exactly the defaults that the parser would fall back
            // to, so the comparisons below line up with the parsing rules.
            GetFromWatermarkParameters(Name, null, out FontFamily defaultFamily, out float defaultFontSize, out FontStyle defaultStyle, out bool defaultOutline, out float defaultOutlinePercentage, out Color defaultFontColor);
            var retVal = new StringBuilder();
            if (!string.Equals(fontFamily.Name, defaultFamily.Name))
            {
                retVal.Append(fontFamily.Name);
            }

            // The pipes are always written, so every field keeps its position even when it is
            // empty.
            retVal.Append('|');

            if (defaultFontSize != fontSize)
            {
                retVal.Append(fontSize.ToString(CultureInfo.InvariantCulture.NumberFormat));
            }

            retVal.Append('|');

            if (defaultStyle != fontStyle)
            {
                retVal.Append((int)fontStyle);
            }

            retVal.Append('|');

            if (outline != defaultOutline)
            {
                retVal.Append(outline);
            }

            retVal.Append('|');

            if (defaultOutlinePercentage != outlinePercentage)
            {
                retVal.Append(outlinePercentage.ToString(CultureInfo.InvariantCulture.NumberFormat));
            }

            retVal.Append('|');

            // Colours are compared by ARGB value, so a named colour and an equal ARGB colour count
            // as the same.
            if (defaultFontColor.ToArgb() != fontColor.ToArgb())
            {
                retVal.Append(fontColor.ToArgb());
            }
            var retValue = retVal.ToString();
            // When every field matched the default, an empty string is returned instead of
            // "|||||". For example, a Draft watermark using only defaults stores "", while
            // changing just the family to Arial stores "Arial|||||".
            if (retValue.Replace("|", string.Empty).Length != 0)
            {
                return retValue;
            }
            return string.Empty;
        }
        /// <summary>
        /// Edits a watermark's look in a font dialog and writes the result back to e.Parameters.
        /// Cancelling leaves the parameters unchanged.
        /// </summary>
        private void EditWatermark(object sender, EditUserObjectEventArgs e)
        {
            // The dialog starts from the currently stored font, size, style and colour.
            GetFromWatermarkParameters(e.Name, e.Parameters, out FontFamily family, out float fontSize, out FontStyle style, out bool outline, out float outlinePercentage, out Color fontColor);
            using (var fontDialog = new FontDialog())
            using (var initialFont = new Font(family, fontSize, style))
            {
                fontDialog.ShowColor = true;
                fontDialog.ShowEffects = false;
                fontDialog.AllowScriptChange = false;
                fontDialog.ShowApply = false;
                // The dialog limits the chosen size to the range from 9 to 200.
                fontDialog.MaxSize = 200;
                fontDialog.MinSize = 9;
                fontDialog.AllowSimulations = true;
                fontDialog.AllowVerticalFonts = false;
                fontDialog.AllowVectorFonts = true;
                fontDialog.Font = initialFont;
                fontDialog.Color = fontColor;
                DialogResult res = fontDialog.ShowDialog();
                if (res == DialogResult.OK || res == DialogResult.Yes)
                {
                    // Outlining and the 2 percent width are passed as fixed values, which equal
                    // the defaults. Those two fields are therefore written empty, and any custom
                    // outline values from the old parameters are not kept.
                    e.Parameters = GetFromWatermarkParameters(e.Name, fontDialog.Font.FontFamily, fontDialog.Font.Size, fontDialog.Font.Style, true, 2f, fontDialog.Color);
                }
            }
        }

        private void LL_DefineFields(object sender, DefineElementsEventArgs e)
        {
        }

        private LlPrintMode GetDestination(PrintJob printJob)
        {
            return LlPrintMode.LL_PRINTMODE_EXPORT;
        }
    }
}
