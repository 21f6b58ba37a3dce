using System;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;

namespace IxvoTia.OfficeKit.Printing
{
    /// <summary>
    /// A print session of a print manager, bound to an owner window.
    /// </summary>
    public interface IPrintAdapter
    {
        /// <summary>
        /// The adapter's own setup (all parts) as opaque data.
        /// </summary>
        byte[] ProviderSpecificPrintSetup { get; set; }

        byte[] GetProviderSpecificPrintSetupParts(PrintSetupParts PartsToGet);

        void SetProviderSpecificPrintSetupParts(PrintSetupParts PartsToSet, byte[] SetupData);

        /// <summary>
        /// The job the next Perform call prints.
        /// </summary>
        PrintJob PrintJobInfos { get; set; }

        KitDialogResult ShowSetupDialog();

        KitPrintJobResult PerformPrintJob();

        /// <summary>
        /// Runs the job but hands back the output instead of printing it.
        /// </summary>
        KitPrintJobResult PerformVirtualPrintJob(out byte[] OutputData);

        OperationThread PerformBackgroundPrintJob(OperationThread.IOperationFeedback Feedback);
    }

    /// <summary>
    /// Tells which print service stands behind an adapter.
    /// </summary>
    public interface IPrintServiceInfos
    {
        KitPrintServiceInfos PrintServiceProvider { get; }
    }

    /// <summary>
    /// A plugin that prints on request of another one, without showing itself.
    /// </summary>
    public interface IPrintRemoter : IDisposable
    {
        /// <summary>
        /// The print session the remoter prints through; its lock orders the jobs on it.
        /// </summary>
        IPrintAdapter WrappedPA { get; }

        /// <summary>
        /// The window that owns the print dialogs; settable only before the print session exists.
        /// </summary>
        IntPtr PrintOwnerHandle { get; set; }

        KitPrintJobResult InvokeRemotePrinting(IntPtr OwnerHandle, bool performPrinting);

        KitPrintJobResult InvokeRemotePrinting(bool performPrinting);

        /// <summary>
        /// Prints the job prepared by InvokeRemotePrinting_init exactly like its preview.
        /// </summary>
        KitPrintJobResult InvokeRemotePrinting_performPrinting();

        void InvokeRemotePrinting_init();
    }
}
