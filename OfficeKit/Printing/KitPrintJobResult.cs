using System;

namespace IxvoTia.OfficeKit.Printing
{
    /// <summary>
    /// Outcome of a print job. The callers name many outcomes; each keeps its own value, grouped
    /// below as not run, succeeded, cancelled and failed.
    /// </summary>
    public enum KitPrintJobResult
    {
        // not run (yet)
        None = 0,
        Unknown,
        /// <summary>The job was prepared but not performed.</summary>
        Uncalled,
        Pending,
        /// <summary>The adapter needs its print setup before the job can run.</summary>
        RequiresSetup,
        /// <summary>The job goes on in the background.</summary>
        WorkOnBackground,

        // succeeded
        Success = 100,
        Successful,
        Succeeded,
        OK,
        Done,
        Printed,
        CompletedSuccessful,
        FinishedSuccessfull,
        SucessDelivered,
        WarningsExisted,

        // cancelled
        Cancel = 200,
        Canceled,
        Cancelled,
        CanceledByUser,
        CanceledBySystem,
        FailUserCancel,
        FinishedCancel,
        Abort,
        Aborted,
        AbortedByCaller,
        AbortAll,
        AbortAndAskForCurrentSerial,
        AbortAndShowPreview,
        CallbackErrorCancel,
        CallbackErrorSkipForm,

        // failed
        Failed = 300,
        PrintFailed,
        AllJobsFailed,
        LL_Error,
        NoPrinterfound,
        NoData,
        NothingToPrint,
        NotSupported,
        Locked,
        /// <summary>The job failed in another domain and its error could not be passed on.</summary>
        NoErrorInfoSinceRemoting,
    }

    /// <summary>
    /// Parts of an adapter's own print setup: the report names, the printer settings and the
    /// number of copies.
    /// </summary>
    [Flags]
    public enum PrintSetupParts
    {
        None = 0,
        Names = 1,
        Settings = 2,
        NumberOfCopies = 4,
        NamesAndSettings = Names | Settings,
        NamesAndNumberOfCopies = Names | NumberOfCopies,
        SettingsAndNumberOfCopies = Settings | NumberOfCopies,
        All = Names | Settings | NumberOfCopies,
    }

    /// <summary>
    /// Describes a print service (a print manager and the report engine behind it).
    /// </summary>
    [Serializable]
    public sealed class KitPrintServiceInfos
    {
        public KitPrintServiceInfos(string FriendlyName, string Description)
        {
            this.FriendlyName = FriendlyName;
            this.Description = Description;
        }

        public string FriendlyName { get; private set; }
        public string Description { get; private set; }

        public override string ToString()
        {
            return FriendlyName;
        }
    }
}
