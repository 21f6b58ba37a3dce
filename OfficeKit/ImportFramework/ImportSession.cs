/*
 * ImportSession loads a source file through an ImportDataSetReader into ImportDataSet and adds a
 * boolean selection column to its first table. It then builds an empty target DataSet from
 * TargetAccess and an ImportMapping that links the import columns to it. Mapping is only assigned
 * in RefreshFillDataSet, so LoadImportData must succeed before any mapping is loaded or saved.
 * GetImportedRows returns the checked rows of the main table, narrowed by any custom filter and
 * sorted. Two events let the GUI rebind after loads and resets and make a last pass before rows
 * are read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;

namespace IxvoTia.OfficeKit.ImportFramework
{
    public class ImportSession
    {
        /// <summary>
        /// Name of the selection column that CreateExtraImportColumns adds to the main import
        /// table; UseImportDataSetColumn4Mapping keeps it out of the mapping.
        /// </summary>
        private const string ColName_CheckCol = "_vw_X";
        /// <summary>
        /// DataTable.Select expression "[_vw_X]=True", which matches only the rows whose selection
        /// column is checked.
        /// </summary>
        private const string CheckboxSelected = "[" + ImportSession.ColName_CheckCol + "]=True";

        /// <summary>
        /// Handed to ImportMapping only when CreateMappingInfrastructure runs, so a change after
        /// that takes effect at the next RefreshFillDataSet.
        /// </summary>
        private string _MappingFileHeader = "OFFICEKIT 5.1 MAPPING";

        public TargetAccess TargetAccess
        {
            get;
            private set;
        }

        public DataSet FillDataSet
        {
            get;
            protected set;
        }

        public string SourceInfo
        {
            get;
            private set;
        }

        public DataSet ImportDataSet
        {
            get;
            private set;
        }

        /// <summary>Could be typed in this way: if (bool.TryParse(sender.ToString(), out bool_temp)) { importSess.FirstRowContainsFieldlNames = bool_temp;}</summary>
        public bool FirstRowContainsFieldlNames
        {
            get;
            set;
        }
        /// <summary>Set Value of this if you want to change the content of the Mappingfileheader - required for sure, when resetting session for reuse. Before the load of an import you can bypass the header authority. DO AT YOUR OWN RISK!</summary>
        public string MappingFileHeader
        {
            get
            {
                return _MappingFileHeader;
            }
            set
            {
                _MappingFileHeader = value;
            }
        }

        public ImportMapping Mapping
        {
            get;
            private set;
        }

        public DataColumn CheckCol
        {
            get;
            protected set;
        }

        public string CustomSourceFilter
        {
            get;
            set;
        }

        public string SourceFilter
        {
            get
            {
                // The custom filter is wrapped in parentheses before the AND, so its own ORs
                // cannot escape. For example, "A=1 OR B=2" becomes "(A=1 OR
                // B=2)AND([_vw_X]=True)". A null or empty custom filter leaves only the checkbox
                // condition.
                if (!string.IsNullOrEmpty(CustomSourceFilter))
                    return String.Format("({0})AND({1})", this.CustomSourceFilter, ImportSession.CheckboxSelected);
                else
                    return ImportSession.CheckboxSelected;
            }
        }

        /// <summary>
        /// Passed unchanged as the sort argument of DataTable.Select in OnGetImportedRows.
        /// </summary>
        public string SourceSort
        {
            get;
            set;
        }

        public ImportSyncType SynchronizationMode
        {
            get;
            set;
        }

        /// <summary>Initializes a new instance of the <see cref="ImportSession"/> class.</summary>
        /// <param name="TargetAccess">us tate status of the currently opened application. <paramref name="TargetAccess"/> can't be remotly accessed. It's only used for getting the empty affected <see cref="ITargetDataSet"/> and to save import protocols on the runtime environment </param>
        public ImportSession(TargetAccess TargetAccess)
        {
            this.TargetAccess = TargetAccess;
        }

        /// <summary>Loads the user selected Data fields and forces all dependend <see cref="ImportMappingField"/> to be removed.</summary>
        /// <param name="DataSetReader">The reader of the import data source.</param>
        /// <exception cref="T:System.ArgumentNullException"><c>DataSetReader</c> is <see langword="null"/>.</exception>
        public void LoadImportData(ImportDataSetReader DataSetReader)
        {
            if (DataSetReader == null)
                throw new ArgumentNullException("DataSetReader");

            DataSet dstImport = null;
            string strFilePath = DataSetReader.GetImportFilePath();
            string strDataSourceAdditionalInfo = string.Empty;
            // A null or empty path returns quietly and leaves every property as it was.
            if (!String.IsNullOrEmpty(strFilePath))
            {
                // Recorded before the read, so SourceInfo already holds the new path if GetDataSet
                // throws.
                this.SourceInfo = strFilePath;
                // The finally block puts the cursor back even when the reader throws.
                Cursor.Current = Cursors.WaitCursor;
                try
                {
                    // ImportDataSet takes the result even when it is null. In that case
                    // FillDataSet and Mapping keep the values from the previous load.
                    this.ImportDataSet = dstImport = DataSetReader.GetDataSet(strFilePath, this.FirstRowContainsFieldlNames, ref strDataSourceAdditionalInfo);
                    if (dstImport != null)
                    {
                        // Order matters: the check column must exist before RefreshFillDataSet so
                        // the mapping filter can leave it out. The GUI is notified last, once the
                        // data and mapping are both in place.
                        this.CreateExtraImportColumns();
                        this.RefreshFillDataSet();
                        this.PublishTablesAndFields();
                    }

                }
                finally
                {
                    Cursor.Current = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Replaces FillDataSet and Mapping with new instances, which drops every mapping made so
        /// far. ResetSessionForReuse exports the mapping first for that reason.
        /// </summary>
        void RefreshFillDataSet()
        {
            this.FillDataSet = TargetAccess.GetEmptyTargetDataSet();
            this.Mapping = CreateMappingInfrastructure();
            this.Mapping.FillMappingInfrastructure(this.FillDataSet, this.ImportDataSet, UseImportDataSetColumn4Mapping);
        }

        protected virtual void CreateExtraImportColumns()
        {
            // Only the first table is treated as the main table; the check column and row
            // selection work on it alone.
            DataTable tblMain = this.ImportDataSet.Tables[0];

            this.CheckCol = new DataColumn(ColName_CheckCol, typeof(bool));
            // With a default of true, rows start out selected for import until the user unchecks
            // them.
            this.CheckCol.DefaultValue = true;
            tblMain.Columns.Add(this.CheckCol);
        }

        public bool LoadImportMapping(FileInfo file)
        {
            // A missing file returns false without touching the current mapping.
            if (!file.Exists)
                return false;

            string[] tmp_MappingDefs = File.ReadAllLines(file.FullName);
            LoadImportMapping(tmp_MappingDefs);
            return true;
        }

        public void LoadImportMapping(StreamReader MappingStream)
        {
            List<string> lstMappingDefs = new List<string>();
            // Reads to the end of the stream. The stream is left open for the caller to dispose.
            for (string strLine = MappingStream.ReadLine(); strLine != null; strLine = MappingStream.ReadLine())
                lstMappingDefs.Add(strLine);

            string[] tmp_MappingDefs = lstMappingDefs.ToArray();
            LoadImportMapping(tmp_MappingDefs);
        }

        public void LoadImportMapping(string[] MappingDefs)
        {
            // All LoadImportMapping overloads end here. The definitions are applied against the
            // current ImportDataSet with the same column filter used when the mapping was built.
            this.Mapping.FillMappingTable(MappingDefs, this.ImportDataSet, UseImportDataSetColumn4Mapping);
        }

        public void SaveCurrentImportMapping(FileInfo file)
        {
            string[] MappingDefs = Mapping.ExportCurrentMappingDefs();
            // WriteAllLines overwrites any existing file.
            File.WriteAllLines(file.FullName, MappingDefs);
        }

        public void SaveCurrentImportMapping(StreamWriter MappingStream)
        {
            // The writer is neither flushed nor closed here; the caller owns it.
            string[] MappingDefs = SaveCurrentImportMapping();
            foreach (string MappingDef in MappingDefs)
                MappingStream.WriteLine(MappingDef);
        }

        public string[] SaveCurrentImportMapping()
        {
            return Mapping.ExportCurrentMappingDefs();
        }

        public DataRow[] GetImportedRows(DataTable SourceTable)
        {
            // Subscribers run synchronously and finish before the rows are selected.
            if (this._GetImportRowsCall != null)
            {
                //This happens as the last GUI Task before importing all data rows. PK correcting by hand mustn't happen after this point - the GUI 
                this._GetImportRowsCall(this, EventArgs.Empty);
            }
            return OnGetImportedRows(SourceTable);
        }

        public bool NeedsReset
        {
            get;
            set;
        }

        public bool ResetSessionForReuse()
        {
            // Returns true either way; the rebuild runs only when NeedsReset has been set.
            if (!NeedsReset)
                return true;

            // Must run before RefreshFillDataSet, which replaces Mapping and would lose these
            // definitions.
            string[] MappingDefs = this.SaveCurrentImportMapping();

            this.RefreshFillDataSet();
            // Passing true lets overrides tell a reset apart from a first load.
            this.PublishTablesAndFields(true);

            // Reapplies the saved definitions to the new mapping so the user's column assignments
            // survive the rebuild.
            this.LoadImportMapping(MappingDefs);
            NeedsReset = false;
            return true;
        }

        /// <summary>
        /// Backing delegates for the two events. They are read directly when raising and written
        /// only through the accessor loops below.
        /// </summary>
        private EventHandler _RequiresRefreshGUI;
        private EventHandler _GetImportRowsCall;

        public event EventHandler RequiresRefreshGUI
        {
            add
            {
                EventHandler previous;
                EventHandler current = _RequiresRefreshGUI;
                // Lock-free add. Each pass combines the handler with the value it read, and
                // CompareExchange stores the result only if the field still holds that value. If
                // another thread changed it in between, the loop retries with the newer delegate.
                do
                {
                    previous = current;
                    EventHandler combined = (EventHandler)Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<EventHandler>(ref _RequiresRefreshGUI, combined, previous);
                }
                while (current != previous);
            }
            remove
            {
                EventHandler previous;
                EventHandler current = _RequiresRefreshGUI;
                // Same retry loop as add, using Delegate.Remove. Removing a handler that was never
                // added leaves the delegate unchanged.
                do
                {
                    previous = current;
                    EventHandler removed = (EventHandler)Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<EventHandler>(ref _RequiresRefreshGUI, removed, previous);
                }
                while (current != previous);
            }
        }

        public event EventHandler GetImportRowsCall
        {
            add
            {
                EventHandler previous;
                EventHandler current = _GetImportRowsCall;
                // Same lock-free compare-and-retry pattern as RequiresRefreshGUI, applied to
                // _GetImportRowsCall.
                do
                {
                    previous = current;
                    EventHandler combined = (EventHandler)Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<EventHandler>(ref _GetImportRowsCall, combined, previous);
                }
                while (current != previous);
            }
            remove
            {
                EventHandler previous;
                EventHandler current = _GetImportRowsCall;
                do
                {
                    previous = current;
                    EventHandler removed = (EventHandler)Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<EventHandler>(ref _GetImportRowsCall, removed, previous);
                }
                while (current != previous);
            }
        }
        


        /// <summary>Used to send an update Event for <see cref="ComboBox.ValueMemberChanged"/> to all databound GUI Controls.</summary>
        protected void PublishTablesAndFields()
        {
            PublishTablesAndFields(false);
        }
        /// <summary>Used to send an update Event for <see cref="ComboBox.ValueMemberChanged"/> to all databound GUI Controls.</summary>
        protected virtual void PublishTablesAndFields(bool IsRefresh)
        {
            // The base version ignores IsRefresh. It raises RequiresRefreshGUI with empty args,
            // and only when there is at least one subscriber.
            if (_RequiresRefreshGUI != null)
            {
                this._RequiresRefreshGUI(this, EventArgs.Empty);
            }
        }

        protected virtual bool UseImportDataSetColumn4Mapping(DataColumn Column)
        {
            // Reference comparison, so only the exact column instance created by
            // CreateExtraImportColumns is left out of mapping.
            return Column != this.CheckCol;
        }

        /// <summary>Allows the use of a custom <see cref="ImportMapping"/> object instanciated by user defined GUIImportMapping.</summary>
        protected virtual ImportMapping CreateMappingInfrastructure()
        {
            // Overrides may return an ImportMapping subtype. The session and current header are
            // passed so the mapping can refer back to them.
            return new ImportMapping(this, MappingFileHeader);
        }

        protected virtual System.Data.DataRow[] OnGetImportedRows(DataTable SourceTable)
        {
            // Reference equality: a copy of the main table is rejected even if its content is
            // identical.
            if (!object.ReferenceEquals(SourceTable, this.ImportDataSet.Tables[0]))
                throw new InvalidProgramException("This ImportSession (" + this.GetType().Name + ") does only work with ImportedRows from the MainTable of the instances current ImportDataSet!");
            // Returns only the checked rows that also match CustomSourceFilter, in SourceSort
            // order.
            return SourceTable.Select(this.SourceFilter, this.SourceSort);
        }
    }
}
