using System;
using System.Collections.Generic;
using System.Data;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.Plugin;

namespace IxvoTia.OfficeKit.Printing
{
    /// <summary>
    /// The print flow shared by the windows: PrintList builds the job, the window's
    /// HandlePrintJob presets it, the window's PerformPrintJob supplies the data and
    /// PerformPrintJob here hands it to the print session.
    /// </summary>
    public static class PrintHandling
    {
        public delegate KitPrintJobResult HandlePrintJobDelegate(IPrintAdapter PA, PrintJob PJ, bool performPrint);

        public delegate KitPrintJobResult PerformPrintJobDelegate(IPrintAdapter PA, PrintJob PJ, DataSet Data);

        public delegate void SendAsEmailDelegate(Dictionary<string, byte[]> Attachments);

        /// <summary>
        /// Prints a list of the data in a new print session owned by the given window.
        /// </summary>
        public static KitPrintJobResult PrintList(IntPtr OwnerHandle, string PrintOwner, string DisplayName,
            PrintJob.Targets Target, PrintJob.Types ProjectType, DataSet Data, HandlePrintJobDelegate HandlePrintJob)
        {
            IPrintAdapter pa = PrintManager.GetPrintSession(OwnerHandle);
            if (pa == null)
                return KitPrintJobResult.NoPrinterfound;
            lock (pa)
            {
                PrintJob pj = CreateJob(PrintOwner, DisplayName, Target, ProjectType, Data);
                pj.PrintAsList = true;
                return HandlePrintJob(pa, pj, true);
            }
        }

        private static PrintJob CreateJob(string PrintOwner, string DisplayName, PrintJob.Targets Target, PrintJob.Types ProjectType, DataSet Data)
        {
            PrintJob pj;
            if (Target == PrintJob.Targets.Mail)
            {
                pj = PrintJob.NewEmail(PrintOwner, DisplayName, Data, ProjectType);
            }
            else if (Target == PrintJob.Targets.PDF)
            {
                pj = PrintJob.NewPDFDocument(PrintOwner, DisplayName, Data, ProjectType, DefaultFileName: DisplayName);
            }
            else
            {
                pj = new PrintJob(PrintOwner, DisplayName, Data);
                pj.OutputTarget = Target;
            }
            pj.OutputType = ProjectType;
            return pj;
        }

        /// <summary>
        /// Hands the job to the session and, when asked to, performs it through the window's
        /// PerformPrintJob with the job's data; otherwise the job stays prepared (Uncalled).
        /// </summary>
        public static KitPrintJobResult HandlePrintJob(IPrintAdapter PA, PrintJob PJ, bool performPrint, PerformPrintJobDelegate PerformPrintJob)
        {
            PA.PrintJobInfos = PJ;
            if (!performPrint)
                return KitPrintJobResult.Uncalled;
            return PerformPrintJob(PA, PJ, PJ.Data);
        }

        /// <summary>
        /// Prints the data. A job for e-mail or fax is rendered without printing and its output
        /// handed to SendAsEmail as attachment named after the job.
        /// </summary>
        public static KitPrintJobResult PerformPrintJob(IPrintAdapter PA, PrintJob PJ, DataSet Data, SendAsEmailDelegate SendAsEmail)
        {
            PJ.Data = Data;
            if (Data == null || Data.Tables.Count == 0)
                return KitPrintJobResult.NoData;

            bool send = SendAsEmail != null && (PJ.OutputTarget == PrintJob.Targets.Mail || PJ.OutputTarget == PrintJob.Targets.Fax);
            if (!send)
            {
                PA.PrintJobInfos = PJ;
                return PA.PerformPrintJob();
            }

            PJ.ExtraSettings["Export.SendAsMail"] = true;
            PA.PrintJobInfos = PJ;
            byte[] output;
            KitPrintJobResult result = PA.PerformVirtualPrintJob(out output);
            if (output != null && output.Length > 0)
            {
                string name = OfficeKitHelpers.ReplaceInvalidPathCharacters(
                    string.IsNullOrEmpty(PJ.PrintJobOwnerDisplay) ? "Dokument" : PJ.PrintJobOwnerDisplay, true) + ".pdf";
                Dictionary<string, byte[]> attachments = new Dictionary<string, byte[]>();
                attachments.Add(name, output);
                SendAsEmail(attachments);
            }
            return result;
        }
    }
}
