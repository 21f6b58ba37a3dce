/*
 * Shared state for printing several VorgangDiskret items in parallel: PrintItems and Jobs hold one
 * slot per item under the same index. Volatile progress counters start at -1 beside the current
 * print result, and GetPluginDelegate takes this state with an item index.
 */
using System;
using System.Data;

using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Printing;

namespace IxvoTia.Wo5.Vorgang
{
    public sealed partial class VorgangVerwaltung : Wo5MasterDetailFiltered
    {
        private delegate KitPrintJobResult GetPluginDelegate(string creationID, DataRow row, PrintDistincs_ParallelExecutionState State, int ItemIndex);

        private class PrintDistincs_ParallelExecutionState
        {
            public VorgangDiskret[] PrintItems;
            public IAsyncResult[] Jobs;
            /// <summary>
            /// Here -1 means no item has reached that stage yet. Volatile makes reads on other
            /// threads see the latest written value.
            /// </summary>
            public volatile int CurrentlyPrinting = -1;
            public volatile int CurrentlyPrepared = -1;
            public volatile int Printed = -1;
            public volatile KitPrintJobResult CurrentPrintState = KitPrintJobResult.Success;
            public Object Settings = null;

            /// <summary>
            /// Both arrays get Count slots, so indexes 0 to Count-1 are valid in each.
            /// </summary>
            public PrintDistincs_ParallelExecutionState(int Count, IntPtr Handle)
            {
                this.PrintItems = new VorgangDiskret[Count];
                this.Jobs = new IAsyncResult[Count];
                this.Handle = Handle;
            }

            public int JobCount
            {
                get
                {
                    if (this.Jobs != null)
                        return this.Jobs.Length;
                    else
                        return 0;
                }
            }
            public IntPtr Handle { get; private set; }
        }
    }
}
