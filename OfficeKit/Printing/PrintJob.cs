using System;
using System.Collections.Generic;
using System.Data;
using IxvoTia.OfficeKit.Helpers;
using SimmoTech.Utils.Serialization;

namespace IxvoTia.OfficeKit.Printing
{
    /// <summary>
    /// One print order: who prints (owner and its display name), what (data set and project
    /// type), where to (target) and the extra settings handed to the report as variables
    /// ("Dokument.Eigendaten", "Export.Path", ...).
    /// </summary>
    [Serializable]
    public class PrintJob : IOwnedDataSerializable
    {
        #region Enumerations

        /// <summary>
        /// Where the output goes. Several callers name the same target differently; such names
        /// share one value.
        /// </summary>
        [Flags]
        public enum Targets
        {
            [EnumDisplayText("Undefiniert")] Undefined = 0,
            [EnumDisplayText("Undefiniert")] Undefinied = Undefined,
            [EnumDisplayText("Undefiniert")] None = Undefined,
            [EnumDisplayText("Undefiniert")] NONE = Undefined,
            [EnumDisplayText("Undefiniert")] NoOutput = Undefined,

            [EnumDisplayText("Drucker")] Printer = 1,
            [EnumDisplayText("Drucker")] Print = Printer,
            [EnumDisplayText("Drucker")] PRINT = Printer,
            [EnumDisplayText("Drucker")] Printing = Printer,
            [EnumDisplayText("Drucker")] Drucker = Printer,
            [EnumDisplayText("Drucker")] ActivePrinter = Printer,
            [EnumDisplayText("Drucker")] ClientPrinter = Printer,
            /// <summary>The printer, waiting until the job is printed.</summary>
            [EnumDisplayText("Drucker")] SynchronizedPrinter = 1 << 1 | Printer,
            /// <summary>The target the print setup chose last.</summary>
            [EnumDisplayText("Aktuelle Ausgabe")] Current = 1 << 2,

            [EnumDisplayText("Vorschau")] Preview = 1 << 3,
            [EnumDisplayText("Vorschau")] PrintView = Preview,
            [EnumDisplayText("Vorschau")] ShowPreview = Preview,

            [EnumDisplayText("PDF")] PDF = 1 << 4,
            [EnumDisplayText("PDF")] PDFFile = PDF,
            [EnumDisplayText("PDF")] PdfFile = PDF,
            [EnumDisplayText("PDF")] PDFDocument = PDF,
            [EnumDisplayText("PDF")] PdfDocument = PDF,
            [EnumDisplayText("PDF")] PDFDateiDruckerName = PDF,

            [EnumDisplayText("E-Mail")] Mail = 1 << 5,
            [EnumDisplayText("E-Mail")] EMail = Mail,
            [EnumDisplayText("E-Mail")] Email = Mail,

            [EnumDisplayText("Excel")] Excel = 1 << 6,
            /// <summary>Excel output opened after it is written.</summary>
            [EnumDisplayText("Excel")] OpenXlsFile = 1 << 7 | Excel,

            [EnumDisplayText("Fax")] Fax = 1 << 8,
            [EnumDisplayText("Datei")] File = 1 << 9,
            [EnumDisplayText("HTML")] HTML = 1 << 10,
            [EnumDisplayText("JSON")] Json = 1 << 11,
            /// <summary>The output goes to the caller's delegate.</summary>
            [EnumDisplayText("Übergabe")] Delegate = 1 << 12,
            [EnumDisplayText("Tabelle")] GRID = 1 << 13,
            /// <summary>The report engine prints by itself, without the window's data.</summary>
            [EnumDisplayText("Report-Engine")] ReportEngine = 1 << 14,
        }

        /// <summary>
        /// The kind of report project; LABEL and ByLabelLayout (labels, business cards) choose label
        /// projects, TABLE card projects, all others lists.
        /// </summary>
        public enum Types
        {
            SINGLEDOCUMENT = 0,
            LABEL,
            TABLE,
            View,
            Form,
            Set,
            SingleObject,
            Standalone,
            ListWithHeading,
            DocumentPrint,
            DocumentStandard,
            LaserSlot13,
            OnlyMask,
            PrintWindow,
            Word,
            ByLabelLayout,
            CustomLayout,
            AfterPreparedBeforePrinting,
            JOB_CAN_PERFORM_MULTIPLE,
        }

        /// <summary>
        /// Keys of the extra settings that steer the print itself.
        /// </summary>
        public static class XtraS_PrintControl
        {
            /// <summary>Present: every table of the data set is printed, not only the first.</summary>
            public const string MultiTables = "PrintControl.MultiTables";
        }

        #endregion

        #region Fields

        public string PrintJobOwner;
        public string PrintJobOwnerDisplay;
        public DataSet Data;
        public Targets OutputTarget = Targets.Printer;
        public Types OutputType = Types.SINGLEDOCUMENT;
        public bool PrintAsList = true;
        public bool PrintSelectedOnly;
        public bool AllowSelectAllOrSelected;
        public int NumOfOriginalCopies = 1;
        public Dictionary<string, object> ExtraSettings = new Dictionary<string, object>();

        #endregion

        #region Construction

        public PrintJob()
        {
        }

        public PrintJob(string PrintJobOwner, string PrintJobOwnerDisplay, DataSet Data)
        {
            this.PrintJobOwner = PrintJobOwner;
            this.PrintJobOwnerDisplay = PrintJobOwnerDisplay;
            this.Data = Data;
        }

        /// <summary>
        /// A job sent as e-mail attachment; Receiver (an address) fills "COM.Email".
        /// </summary>
        public static PrintJob NewEmail(string PrintJobOwner, string PrintJobOwnerDisplay, DataSet Data, Types ProjectType, string Receiver = null)
        {
            PrintJob pj = new PrintJob(PrintJobOwner, PrintJobOwnerDisplay, Data);
            pj.OutputTarget = Targets.Mail;
            pj.OutputType = ProjectType;
            pj.ExtraSettings["Export.SendAsMail"] = true;
            if (!string.IsNullOrEmpty(Receiver))
                pj.ExtraSettings["COM.Email"] = Receiver;
            return pj;
        }

        /// <summary>
        /// A job written as PDF file. Given path and file name preset the save dialog; Quiet with
        /// both writes without asking.
        /// </summary>
        public static PrintJob NewPDFDocument(string PrintJobOwner, string PrintJobOwnerDisplay, DataSet Data, Types ProjectType,
            string Title = null, string Subject = null, string DefaultFileName = null, string DefaultPath = null, bool Quiet = false)
        {
            PrintJob pj = new PrintJob(PrintJobOwner, PrintJobOwnerDisplay, Data);
            pj.OutputTarget = Targets.PDF;
            pj.OutputType = ProjectType;
            pj.ExtraSettings["Export.Target"] = "PDF";
            if (!string.IsNullOrEmpty(Title))
                pj.ExtraSettings["PDF.Title"] = Title;
            if (!string.IsNullOrEmpty(Subject))
                pj.ExtraSettings["PDF.Subject"] = Subject;
            if (!string.IsNullOrEmpty(DefaultFileName))
            {
                string file = OfficeKitHelpers.ReplaceInvalidPathCharacters(DefaultFileName, true);
                if (!file.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase))
                    file += ".pdf";
                pj.ExtraSettings["Export.File"] = file;
            }
            if (!string.IsNullOrEmpty(DefaultPath))
                pj.ExtraSettings["Export.Path"] = DefaultPath;
            if (Quiet)
                pj.ExtraSettings["Export.Quiet"] = true;
            return pj;
        }

        #endregion

        #region IOwnedDataSerializable

        public void SerializeOwnedData(SerializationWriter writer, object context)
        {
            writer.WriteOptimized(PrintJobOwner);
            writer.WriteOptimized(PrintJobOwnerDisplay);
            writer.WriteOptimized((int)OutputTarget);
            writer.WriteOptimized((int)OutputType);
            writer.Write(PrintAsList);
            writer.Write(PrintSelectedOnly);
            writer.Write(AllowSelectAllOrSelected);
            writer.WriteOptimized(NumOfOriginalCopies);
            writer.WriteObject(Data);
            writer.WriteObject(ExtraSettings);
        }

        public void DeserializeOwnedData(SerializationReader reader, object context)
        {
            PrintJobOwner = reader.ReadOptimizedString();
            PrintJobOwnerDisplay = reader.ReadOptimizedString();
            OutputTarget = (Targets)reader.ReadOptimizedInt32();
            OutputType = (Types)reader.ReadOptimizedInt32();
            PrintAsList = reader.ReadBoolean();
            PrintSelectedOnly = reader.ReadBoolean();
            AllowSelectAllOrSelected = reader.ReadBoolean();
            NumOfOriginalCopies = reader.ReadOptimizedInt32();
            Data = (DataSet)reader.ReadObject();
            ExtraSettings = (Dictionary<string, object>)reader.ReadObject() ?? new Dictionary<string, object>();
        }

        #endregion

        public override string ToString()
        {
            return string.Format("{0} ({1}) -> {2}/{3}", PrintJobOwnerDisplay, PrintJobOwner, OutputTarget, OutputType);
        }
    }
}
