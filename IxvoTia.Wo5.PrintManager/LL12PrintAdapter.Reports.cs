/*
 * Manages the lifetime of a List & Label 12 engine, handles its auto-define events, and stores the
 * print job's report definitions in database configs. RegisterEvents attaches nine handlers, and
 * UnregisterEvents detaches the same nine. During printing, the NewPage and NewLine handlers
 * update the shared progress state (Percent, RowIndex, RowCount, TableIndex, TableCount,
 * ActualTable) and then forward to the define handlers. The field and variable handlers rename
 * each element through FieldTest and CreateFieldName and can add extra postfixed entries. The
 * report methods read a two-element array (user pack, system pack) from GetReports, but write only
 * the user pack, through StoreReports.
 */
using System;
using System.IO;
using System.Data;
using System.Text;
using System.Linq;
using System.Threading;
using System.Diagnostics;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using SimmoTech.Utils.Serialization;

using IxvoTia.OfficeKit;
using IxvoTia.OfficeKit.Printing;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.Memento;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Shared;
using IxvoTia.OfficeKit.ErrorHandling;
using static IxvoTia.OfficeKit.Shared.DataColumnParser;
using IxvoTia.OfficeKit.LifetimeServices;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using static IxvoTia.OfficeKit.Plugin.SettingsManager;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using static IxvoTia.OfficeKit.RemoteLoader.PluginHostInfo;

using combit.ListLabel12;

using IxvoTia.combit.ListLabel12;

namespace IxvoTia.Wo5.PrintManager
{
	internal sealed partial class LL12PrintAdapter
		: KITDisposableMarshalByRefObject,
		  IPrintAdapter,
		  IKitServiceService,
		  IPrintServiceInfos,
		  IPlugin,
		  IPluginEqualityHandling,
		  IKitLifetimeHandling,
		  IWin32Window
	{
		/// <summary>
		/// Reads the provider from Owner on every access, so it follows whatever Owner currently
		/// holds.
		/// </summary>
		public KitPrintServiceInfos PrintServiceProvider { get { return Owner.PrintServiceProvider; } }

		/// <summary>
		/// Everything runs under DisposeSync. The adapter is removed from CurrentlyActiveAdapters
		/// before the Disposed check, so even a repeated call takes it off that list again.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
            lock (DisposeSync)
            {
                lock (CurrentlyActiveAdapters)
                {
                    // Reference equality removes only this instance, and every occurrence of it,
                    // whatever Equals an adapter may define.
                    CurrentlyActiveAdapters.RemoveAll(delegate(LL12PrintAdapter a) { return object.ReferenceEquals(a, this); });
                }
                
				// The lock is re-entrant, so a nested call on the same thread reaches this line
				// and returns here while Disposing is true.
				if (Disposed || Disposing) return;
				// Must be set before DataCleanup runs, because DataCleanup does nothing unless
				// Disposing is true.
				Disposing = true;
				try
				{
					try
					{
						// On an explicit Dispose the steps are not guarded one by one. An
						// exception jumps to the outer catch, which skips the remaining steps and
						// base.Dispose.
						if (disposing && _LL != null)
						{
							UnregisterEvents();
                            DataCleanup();
							_LL.Dispose();
							_LL = null;
							// Runs only after the engine is disposed and the field is cleared.
							if (EnsureLogFileRights != null) EnsureLogFileRights.SetNeededRights();
						}
						// Reached with a live engine only on the finalizer path (disposing false).
						// Here each step has its own try, so one failing step does not stop the
						// next.
						if (_LL != null)
						{
							try
							{
								UnregisterEvents();
							}
							catch (Exception ex) { Trace.TraceError(ErrorHandler.GetDebugInfo(ex)); }
                            try
                            {
                                DataCleanup();
                            }
                            catch (Exception ex) { Trace.TraceError(ErrorHandler.GetDebugInfo(ex)); }
                            try
							{
								_LL.Dispose();
								_LL = null;
								if(EnsureLogFileRights != null) EnsureLogFileRights.SetNeededRights();
							}
							catch (Exception ex) { Trace.TraceError(ErrorHandler.GetDebugInfo(ex)); }
						}
						// Reached only when nothing earlier in this try threw.
						base.Dispose(disposing);
					}
					catch (Exception ex) { Trace.TraceError(ErrorHandler.GetDebugInfo(ex)); }
				}
				finally
				{
					// Set in finally, so a failed step still marks the adapter disposed and later
					// calls return early.
					Disposed = true;
					Disposing = false;
				}
				GC.SuppressFinalize(this);
            }
		}

        /// <summary>
        /// Acts only during Dispose. It clears and then drops the job's extra settings, the job
        /// data and PrintData. PrintData is touched only when PrintJobInfos is non-null.
        /// </summary>
        private void DataCleanup()
        {
            if(!Disposing) return;
            if (PrintJobInfos != null)
            {
                if (PrintJobInfos.ExtraSettings != null)
                {
                    PrintJobInfos.ExtraSettings.Clear();
                    PrintJobInfos.ExtraSettings = null;
                }

                if (PrintJobInfos.Data != null)
                {
                    PrintJobInfos.Data.Clear();
                    PrintJobInfos.Data = null;
                }

                if (PrintData != null)
                {
                    PrintData.Clear();
                    PrintData = null;
                }
            }
        }
		
        /// <summary>
        /// Works on the _LL field, so it does nothing once the engine is gone. The data source is
        /// detached before the handlers are removed.
        /// </summary>
        private void UnregisterEvents()
        {
            if (_LL == null) return;
            _LL.DataSource = null;
            _LL.AutoDefineField -= LL_AutoDefineField;
            _LL.AutoDefineVariable -= LL_AutoDefineVariable;
            _LL.AutoDefineTableSortOrder -= LL_AutoDefineTableSortOrder;
            _LL.AutoDefineNewLine -= LL_AutoDefineNewLine;
            _LL.AutoDefineNewPage -= LL_AutoDefineNewPage;
            _LL.DefineFields -= LL_DefineFields;
            _LL.DefineVariables -= LL_DefineVariables;
            _LL.DefinePrintOptions -= LL_DefinePrintOptions;
            _LL.ExpressionError -= LL_ExpressionError;
        }

        /// <summary>
        /// Attaches the same nine handlers that UnregisterEvents removes. A second call would
        /// attach each handler twice, so every event would run it twice.
        /// </summary>
        private void RegisterEvents()
        {
            OKListLabel ll = LL;
            ll.AutoDefineField += LL_AutoDefineField;
            ll.AutoDefineVariable += LL_AutoDefineVariable;
            ll.AutoDefineTableSortOrder += LL_AutoDefineTableSortOrder;
            ll.AutoDefineNewLine += LL_AutoDefineNewLine;
            ll.AutoDefineNewPage += LL_AutoDefineNewPage;
            ll.DefineFields += LL_DefineFields;
            ll.DefineVariables += LL_DefineVariables;
            ll.DefinePrintOptions += LL_DefinePrintOptions;
            ll.ExpressionError += LL_ExpressionError;
        }

        /// <summary>
        /// The finalizer takes the disposing=false path of Dispose.
        /// </summary>
        ~LL12PrintAdapter() { Dispose(false); }

        IntPtr IWin32Window.Handle
        {
            get { return this.Handle; }
        }

        /// <summary>
        /// The owner of the session's dialogs: the window of Handle where it lives in this AppDomain, else none
        /// (the printing window lives in its plug-in's domain, whose handle no dialog here can take as owner).
        /// </summary>
        private IWin32Window DialogOwner
        {
            get { return Control.FromHandle(Handle); }
        }

        /// <summary>
        /// Builds "target-kind: owner file". The kind is "Liste" for list jobs, else
        /// "Einzeldokument". The file part is the file name of Setup.ReportName after invalid path
        /// characters are replaced, or empty when there is no report name. Format index 0 never
        /// appears in the text.
        /// </summary>
        private string GetDialogTitle(PrintJob printJob)
        {
            var settingsFile = string.IsNullOrEmpty(Setup.ReportName) ? string.Empty : Path.GetFileName(OfficeKitHelpers.ReplaceInvalidPathCharacters(Setup.ReportName, false));

            return string.Format("{2}-{1}: {3} {4}", Environment.NewLine, printJob.PrintAsList ? "Liste" : "Einzeldokument", EnumProperties<PrintJob.Targets>.GetDisplay(printJob.OutputTarget), printJob.PrintJobOwnerDisplay, settingsFile);
        }

        /// <summary>
        /// LABEL and ByLabelLayout map to Label, TABLE maps to Card, and every other output type
        /// maps to List.
        /// </summary>
        internal static LlProject GetProjectType(PrintJob printJob)
        {
            switch (printJob.OutputType)
            {
                case PrintJob.Types.LABEL:
                case PrintJob.Types.ByLabelLayout: return LlProject.Label;
                case PrintJob.Types.TABLE: return LlProject.Card;
                default: return LlProject.List;
            }
        }

        /// <summary>
        /// Only partly reverses GetProjectType: List maps to SINGLEDOCUMENT, and ByLabelLayout is
        /// never returned.
        /// </summary>
        internal static PrintJob.Types GetPrintJobType(global::combit.ListLabel12.LlProject Type)
        {
            switch (Type)
            {
                case global::combit.ListLabel12.LlProject.Card:
                    return PrintJob.Types.TABLE;
                case global::combit.ListLabel12.LlProject.Label:
                    return PrintJob.Types.LABEL;
                default:
                    return PrintJob.Types.SINGLEDOCUMENT;
            }
        }

        #region LL-Event-Handling

        /// <summary>
        /// Event-Handler for AutoDefineNewPage new page
        /// </summary>
        private void LL_AutoDefineNewPage(object sender, AutoDefineNewPageEventArgs e)
        {
            // Page progress applies only to job types other than SINGLEDOCUMENT.
            if (PrintJobInfos.OutputType != PrintJob.Types.SINGLEDOCUMENT)
            {
                if (!e.IsDesignMode)
                {
                    // RowCount comes from the design-mode branch below. Example with RowCount 4:
                    // the four pages give 25, 50, 75 and 100.
                    Percent = 100f * (++RowIndex) / RowCount;
                    if (RowIndex == 1)
                    {
                        // Only the first page sets the dialog title. Later calls pass null and
                        // update only the percentage.
                        LL.Core.LlPrintSetBoxText(LL.AutoDialogTitle, (int)Percent);
                    }
                    else
                    {
                        LL.Core.LlPrintSetBoxText(null, (int)Percent);
                    }
                }
                else
                {
                    // Row count of the table named by LL.DataMember. Later pages count against it.
                    RowCount = PrintJobInfos.Data.Tables[LL.DataMember].Rows.Count;
                    RowIndex = 0;
                }
            }
            // Runs for every job type and mode, so the variables are defined on every page.
            LL_DefineVariables(sender, new DefineElementsEventArgs(e, e.IsDesignMode, 0, false, false));
        }

        /// <summary>
        /// Event-Handler for AutoDefineNewLine new line
        /// </summary>
        private void LL_AutoDefineNewLine(object sender, AutoDefineNewLineEventArgs e)
        {
            // Line progress applies only to single documents that are not printed as lists. Each
            // root table gets an equal share, 100 / TableCount, of the bar.
            if(!PrintJobInfos.PrintAsList && PrintJobInfos.OutputType == PrintJob.Types.SINGLEDOCUMENT)
            {
                if (!e.IsDesignMode)
                {
                    string TABLE = LL.Core.LlPrintDbGetCurrentTable(true);

                    if (!string.IsNullOrEmpty(TABLE))
                    {
                        // A further row of the active table. On its last row ActualTable is
                        // cleared, so the next line starts a new group.
                        if (string.Equals(ActualTable, TABLE))
                        {
                            if ((++RowIndex) == RowCount)
                            {
                                ActualTable = null;
                            }
                            else
                            {
                                // Example: TableCount 4, TableIndex 2, RowCount 10, RowIndex 5.
                                // GroupPercent is 25, RowDelta is 2.5, and Percent is 25 + 12.5 =
                                // 37.5, shown as 37.
                                float GroupPercent = 100f / TableCount;
                                float RowDelta = GroupPercent / RowCount;
                                Percent = ((TableIndex - 1) * GroupPercent) + (RowIndex * RowDelta);
                                LL.Core.LlPrintSetBoxText(null, (int)Percent);
                            }
                        }
                        else
                            if (ActualTable == null || !TABLE.StartsWith(ActualTable))
                            {
                                // Fetched here if the design-mode reset never set the count.
                                if (TableCount == 0)
                                {
                                    TableCount = LL.Core.LlPrintDbGetRootTableCount();
                                }

                                float GroupPercent = 100f / TableCount;
                                // Taken before TableIndex is incremented, so the first table
                                // starts at 0 % and the second at one share.
                                Percent = TableIndex * GroupPercent;
                                TableIndex++;

                                ActualTable = TABLE;
                                // Needs LL.DataSource to be a DataSet that holds a table with this
                                // name.
                                RowCount = ((DataSet)LL.DataSource).Tables[TABLE].Rows.Count;
                                RowIndex = 0;

                                if (TableIndex == 1)
                                {
                                    LL.Core.LlPrintSetBoxText(LL.AutoDialogTitle, (int)Percent);
                                }
                                else
                                {
                                    LL.Core.LlPrintSetBoxText(null, (int)Percent);
                                }
                            }
                    }
                }
                else
                {
                    // Design mode resets the progress state and reads the root table count fresh.
                    ActualTable = null;
                    TableIndex = 0;
                    RowIndex = 0;
                    TableCount = LL.Core.LlPrintDbGetRootTableCount();
                    Percent = 0;
                }
            }
            // Forwards with LL as the sender, not the original sender.
            LL_DefineFields(LL, new DefineElementsEventArgs(e, e.IsDesignMode, 0, false, false));
        }

        /// <summary>
        /// Event-Handler for AutoDefineTableSortOrder
        /// </summary>
        private void LL_AutoDefineTableSortOrder(object sender, AutoDefineDataItemEventArgs e)
        {
            // Already registered names are skipped. e.Name is expected to end in " ASC" or "
            // DESC", and the character after that space picks the direction. Example: "Kunde.Name
            // DESC" gives s = "Kunde.Name" and 'D', so the order is descending.
            if (LL.Dictionary.SortOrders.Contains(e.Name)) return;
            string s = e.Name.Replace(" ASC", string.Empty).Replace(" DESC", string.Empty);
            bool Ascending = (e.Name[s.Length + 1] == 'A');

            DataColumnParseResult parseresult;
            // ParserCache is keyed by the raw column text and shared with CreateFieldName, so each
            // text is parsed once per adapter.
            if (!ParserCache.TryGetValue(s, out parseresult))
            {
                parseresult = new DataColumnParseResult(s);
                ParserCache.Add(s, parseresult);
            }

            string name = null;
            if (parseresult.IDType == IDTypes.None)
            {
                // A plain column whose name starts with "_" is hidden from the sort list.
                if (!parseresult.DataColumnName.StartsWith("_"))
                {
                    name = parseresult.DataColumnName;
                }
                else
                {
                    e.Suppress = true;
                    return;
                }
            }
            else
            {
                // Changes the cached result itself, so later lookups of the same key in
                // ParserCache see HasPrefix false.
                parseresult.HasPrefix = false;
                name = parseresult.DataColumn;
            }

            // No entry is added when the display text would equal the raw column text.
            if (string.Equals(s, name)) return;

            // The display text ends in " [+]" for ascending and " [-]" for descending.
            LL.Dictionary.SortOrders.Add(e.Name, name + (Ascending ? " [+]" : " [-]"));
        }

        /// <summary>
        /// Returns [path, field] for a name and caches the result per name. Relation names build
        /// their path from every relation segment. A failed conversion returns null before the Add,
        /// so that name is parsed again on each request.
        /// </summary>
        private string[] FieldTest(string Name)
        {
            string[] PathInfoPair;
            if (FieldTestCache.TryGetValue(Name, out PathInfoPair)) return PathInfoPair;
            Match m = RelationFieldParser.Match(Name);
            if (m.Success)
            {
                StringBuilder sb = new StringBuilder();
                Object[] Values;
                string[] PostFixes;

                Group _Relation = m.Groups["Relation"];
                Group _Child = m.Groups["Child"];
                Group _Parent = m.Groups["Parent"];

                // Uses the same capture index in the Relation, Parent and Child groups, so the
                // three must have equal capture counts.
                for (int i = 0; i < _Relation.Captures.Count; i++)
                {
                    string[] parts = FieldTest2(_Parent.Captures[i].Value);

                    // Only the converted name text is used here. The values are converted from
                    // DBNull and thrown away.
                    sb = CreateFieldName(sb, parts, DBNull.Value, out Values, out PostFixes);
                    if (sb == null)
                    {
                        return null;
                    }

                    string[] parts2 = FieldTest2(_Child.Captures[i].Value);
                    // Each segment becomes "parent@child:", and segments are appended one after
                    // another.
                    sb = CreateFieldName(sb.Append('@'), parts2, DBNull.Value, out Values, out PostFixes);
                    if (sb == null)
                    {
                        return null;
                    }
                    sb.Append(':');
                }

                PathInfoPair = new string[] { sb.ToString(), m.Groups["Field"].Value };
            }
            else
            {
                PathInfoPair = FieldTest2(Name);
            }
            FieldTestCache.Add(Name, PathInfoPair);
            return PathInfoPair;
        }

        /// <summary>
        /// Appends the path part and then the converted field name. Empty parts leave sb unchanged
        /// with both outputs null, and more than two parts give null. Callers pair Values[0] with
        /// the returned name and each later PostFixes[i] with Values[i].
        /// </summary>
        private StringBuilder CreateFieldName(StringBuilder sb, string[] parts, object value, out Object[] Values, out string[] PostFixes)
        {
            Values = null;
            PostFixes = null;

            if (parts.Length == 0)
            {
                return sb;
            }
            if (parts.Length > 2)
            {
                return null;
            }

            // The path part is appended even when it is an empty string.
            if (parts.Length > 1)
            {
                sb.Append(parts[0]);
            }
            DataColumnParseResult parser;
            if (!ParserCache.TryGetValue(parts[1], out parser))
            {
                parser = new DataColumnParseResult(parts[1]);
                ParserCache.Add(parts[1], parser);
            }

            string name = PrintJobHelpers.ObjectConverter(parser, value, GlobalSettings, out PostFixes, out Values);
            // Any missing name, an empty array or a length mismatch rejects the element, and
            // callers then suppress it.
            if (name == null || Values.Length == 0 || PostFixes.Length == 0 || PostFixes.Length != Values.Length)
            {
                return null;
            }
            return sb.Append(name);
        }

        /// <summary>
        /// Splits a name into its Path and Field groups. A name that does not match throws, and the
        /// exception leaves FieldTest and the calling handler.
        /// </summary>
        private string[] FieldTest2(string Name)
        {
            Match m = FieldPathParser.Match(Name);
            if (m.Success)
            {
                return new string[] { m.Groups["Path"].Value, m.Groups["Field"].Value };
            }
            throw new Exception("Parser cannot parse Name!");
        }

        private void LL_AutoDefineVariable(object sender, AutoDefineElementEventArgs e)
        {
            if (!e.IsDesignMode)
            {
                // Progress is reported only while printing, using the percent held by the NewPage
                // and NewLine handlers.
                e.ProgressPercent = (int)Percent;
            }
            string[] PathInfoPair = FieldTest(e.Name);
            if (PathInfoPair == null || PathInfoPair.Length <= 0)
            {
                e.Suppress = true;
                return;
            }
            Object[] Values;
            string[] PostFixes;

            StringBuilder sb = CreateFieldName(new StringBuilder(), PathInfoPair, e.Value, out Values, out PostFixes);
            if (sb == null)
            {
                e.Suppress = true;
                return;
            }

            // sb.Length = last cuts the builder back to the base name before each postfix. Example
            // with three values: N gets Values[0], N+PostFixes[1] gets Values[1], and
            // N+PostFixes[2] gets Values[2].
            int last = sb.Length;
            e.Name = sb.ToString();
            e.Value = Values[0];
            for (int i = 1; i < PostFixes.Length; i++)
            {
                sb.Length = last;
                LL.Variables.Add(sb.Append(PostFixes[i]).ToString(), Values[i]);
            }
        }

        private void LL_AutoDefineField(object sender, AutoDefineElementEventArgs e)
        {
            string[] PathInfoPair = FieldTest(e.Name);
            if (PathInfoPair == null || PathInfoPair.Length <= 0)
            {
                e.Suppress = true;
                return;
            }

            LL.Core.LlPrintDbGetCurrentTable();
            LL.Core.LlPrintDbGetCurrentTableRelation();

            Object[] Values;
            string[] PostFixes;
            StringBuilder sb = CreateFieldName(new StringBuilder(), PathInfoPair, e.Value, out Values, out PostFixes);
            if (sb == null)
            {
                e.Suppress = true;
                return;
            }

            // When printing with advanced data binding, only fields the project uses are filled.
            // e.Name is renamed before the check, so the converted name is the one tested. An
            // unused main field is suppressed.
            if (!e.IsDesignMode && LL.AdvancedDataBinding)
            {
                int last = sb.Length;
                e.Name = sb.ToString();
                if (!LL.Core.LlPrintIsFieldUsed(e.Name))
                {
                    e.Suppress = true;
                }
                else
                {
                    e.Value = Values[0];
                }

                for (int i = 1; i < PostFixes.Length; i++)
                {
                    sb.Length = last;
                    string n = sb.Append(PostFixes[i]).ToString();
                    // Each extra field is added only if the project uses its own postfixed name.
                    if (LL.Core.LlPrintIsFieldUsed(n))
                    {
                        LL.Fields.Add(n, Values[i]);
                    }
                }
                return;
            }

            // In design mode, or without advanced binding, the main field and all extra fields are
            // defined.
            int last1 = sb.Length;
            e.Name = sb.ToString();
            e.Value = Values[0];

            for (int i = 1; i < PostFixes.Length; i++)
            {
                sb.Length = last1;
                LL.Fields.Add(sb.Append(PostFixes[i]).ToString(), Values[i]);
            }
        }
        #endregion

        #region Report handling

        internal string GetSetupDialogTitle()
        {
            return GetDialogTitle(PrintJobInfos);
        }

        /// <summary>
        /// Index 0 is the user pack, read from "User" plus the config name; index 1 is the system
        /// pack. Either can be null when nothing is stored or the stored object is not a
        /// ReportContainerPack. The path is always null here.
        /// </summary>
        internal ReportContainerPack[] GetReports()
        {
            string configPath = GetConfigPath(PrintJobInfos);
            string configName = GetConfigName(PrintJobInfos);
            ReportContainerPack systemPack = Memento.Deserializer.FromDbConfigs(configPath, configName, DbConfigLevel.Application, typeof(LL12PrintAdapter).Assembly.GetName()) as ReportContainerPack;
            IMemento userMemento = Memento.Deserializer.FromDbConfigs(configPath, "User" + configName, DbConfigLevel.Application, typeof(LL12PrintAdapter).Assembly.GetName());
            ReportContainerPack userPack = userMemento as ReportContainerPack;
            return new ReportContainerPack[] { userPack, systemPack };
        }

        private void StoreReports(ReportContainerPack RCP)
        {
            // The wait cursor is reset in finally, even if the write or the reads throw.
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                string configName = "User" + GetConfigName(PrintJobInfos);
                // The write may not show up in a read right away. This polls every 500 ms, at most
                // 20 times, until a read-back equals the stored pack; one that never matches (another
                // workstation stored the pack in between) ends the wait after 10 s.
                RCP.SerializeToDbConfig(configName, DbConfigLevel.Application, typeof(LL12PrintAdapter).Assembly.GetName(), false);
                Thread.Sleep(500);
                for (int tries = 0; tries < 20 && !object.Equals(GetReports()[0], RCP); tries++)
                {
                    Thread.Sleep(500);
                }
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Searches the user pack first, so a user report shadows a system report with the same
        /// name. Names match exactly and case-sensitively.
        /// </summary>
        private ReportContainer GetReport(string ReportName)
        {
            ReportContainerPack[] packs = GetReports();
            ReportContainer report = null;
            for (int i = 0; report == null && i < packs.Length; i++)
            {
                report = GetReport(packs[i], ReportName);
            }
            return report;
        }

        private ReportContainer GetReport(ReportContainerPack RCP, string ReportName)
        {
            if (RCP == null || RCP.Reports == null)
            {
                return null;
            }
            foreach (ReportContainer report in RCP.Reports)
            {
                if (string.Equals(report.DisplayName, ReportName))
                {
                    return report;
                }
            }
            return null;
        }

        /// <summary>
        /// Appends to the user pack by copying into an array one element longer. If no user pack
        /// exists, a new one is created with the job owner's name, ID and project type. Names are
        /// not checked for duplicates here.
        /// </summary>
        private void AddReport(ReportContainer Report)
        {
            ReportContainerPack[] packs = GetReports();
            ReportContainerPack userPack = packs[0];
            if (userPack == null)
            {
                userPack = new ReportContainerPack();
                userPack.Reports = new ReportContainer[] { Report };
                userPack.PrintPluginFriendlyName = PrintJobInfos.PrintJobOwnerDisplay;
                userPack.PrintPluginCreationID = PrintJobInfos.PrintJobOwner;
                userPack.ProjectType = Setup.ProjectType;
            }
            else
            {
                ReportContainer[] reports;
                if (userPack.Reports != null)
                {
                    int count = userPack.Reports.Length;
                    reports = new ReportContainer[count + 1];
                    userPack.Reports.CopyTo(reports, 0);
                    reports[count] = Report;
                }
                else
                {
                    reports = new ReportContainer[] { Report };
                }
                userPack.Reports = reports;
            }
            StoreReports(userPack);
        }

        /// <summary>
        /// Keeps the report's own name without asking, returns null for an empty name, and stores
        /// an editable, deletable copy.
        /// </summary>
        internal string AddReportAsFromEinstellungen(ReportContainer Report)
        {
            ReportContainer copy = Report.Copy();
            string name = Report.DisplayName;
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            copy.DisplayName = name;
            copy.DeletingAllowed = true;
            copy.EditingAllowed = true;
            AddReport(copy);
            return copy.DisplayName;
        }

        /// <summary>
        /// Asks for a name that differs from every existing report name. Cancelling or entering an
        /// empty name returns null and stores nothing.
        /// </summary>
        internal string AddReportAs(ReportContainer Report)
        {
            ReportContainer copy = Report.Copy();
            string name = GetNewReportName(Report.DisplayName, true);
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            copy.DisplayName = name;
            copy.DeletingAllowed = true;
            copy.EditingAllowed = true;
            AddReport(copy);
            return copy.DisplayName;
        }

        /// <summary>
        /// Only reports in the user pack can be saved. Report's owned data is copied into the
        /// stored instance through a serialize/deserialize round trip, so that instance stays in
        /// the pack that StoreReports then writes.
        /// </summary>
        internal string StoreReportChanges(ReportContainer Report)
        {
            ReportContainerPack userPack = GetReports()[0];
            List<ReportContainer> reports = new List<ReportContainer>(userPack != null ? userPack.Reports : new ReportContainer[0]);
            ReportContainer stored = reports.Find(delegate(ReportContainer Testee) { return Testee.DisplayName.Equals(Report.DisplayName); });
            if (stored == null)
            {
                MessageBox.Show(DialogOwner, string.Format("Der Bericht {1} kann nicht gespeichert werden!", Environment.NewLine, Report.DisplayName), "Bericht speichern");
                return null;
            }
            using (SerializationWriter writer = new SerializationWriter())
            {
                Report.SerializeOwnedData(writer, null);
                using (SerializationReader reader = new SerializationReader(writer.ToArray()))
                {
                    stored.DeserializeOwnedData(reader, null);
                    StoreReports(userPack);
                    return stored.DisplayName;
                }
            }
        }

        /// <summary>
        /// Only user reports can be renamed. MustChange false lets the dialog accept the report's
        /// current name.
        /// </summary>
        internal string RenameReport(ReportContainer Report)
        {
            ReportContainerPack userPack = GetReports()[0];
            List<ReportContainer> reports = new List<ReportContainer>(userPack != null ? userPack.Reports : new ReportContainer[0]);
            ReportContainer stored = reports.Find(delegate(ReportContainer Testee) { return Testee.DisplayName.Equals(Report.DisplayName); });
            if (stored == null)
            {
                MessageBox.Show(DialogOwner, string.Format("Der Bericht {1} kann nicht umbenannt werden!", Environment.NewLine, Report.DisplayName), "Bericht umbenennen");
                return null;
            }
            string name = GetNewReportName(stored.DisplayName, false);
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            stored.DisplayName = name;
            StoreReports(userPack);
            return stored.DisplayName;
        }

        /// <summary>
        /// Without a user pack the report is treated as a system report. If no report matches,
        /// Remove(null) leaves the list unchanged, and the pack is still written.
        /// </summary>
        internal void DeleteReport(ReportContainer Report)
        {
            ReportContainerPack userPack = GetReports()[0];
            if (userPack == null)
            {
                MessageBox.Show(DialogOwner, string.Format("Der Bericht \"{1}\" kann nicht gelöscht werden, da er mit zum System gehört!", Environment.NewLine, Report.DisplayName));
                return;
            }
            List<ReportContainer> reports = new List<ReportContainer>(userPack.Reports);
            ReportContainer stored = reports.Find(delegate(ReportContainer Testee) { return Testee.DisplayName.Equals(Report.DisplayName); });
            reports.Remove(stored);
            userPack.Reports = reports.ToArray();
            StoreReports(userPack);
        }

        /// <summary>
        /// Casts the project type to BerichtsTypen and uses that member's default value as the
        /// global config name. Returns null when no name is defined.
        /// </summary>
        internal static ReportContainer GetPageReport(global::combit.ListLabel12.LlProject llProject)
        {
            string configName = EnumProperties<ReportSettings.BerichtsTypen>.GetDefaultValue((ReportSettings.BerichtsTypen)llProject) as string;
            if (string.IsNullOrEmpty(configName))
            {
                return null;
            }
            return (ReportContainer)Memento.Deserializer.FromDbConfigs(null, configName, DbConfigLevel.Global, typeof(LL12PrintAdapter).Assembly.GetName());
        }

        /// <summary>
        /// Writes to the global level. The wait cursor is reset in finally, even on the early
        /// return.
        /// </summary>
        internal static void SetPageReport(global::combit.ListLabel12.LlProject llProject, ReportContainer Report)
        {
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                string configName = EnumProperties<ReportSettings.BerichtsTypen>.GetDefaultValue((ReportSettings.BerichtsTypen)llProject) as string;
                if (string.IsNullOrEmpty(configName))
                {
                    return;
                }
                Report.SerializeToDbConfig(configName, DbConfigLevel.Global, typeof(LL12PrintAdapter).Assembly.GetName(), false);
                Thread.Sleep(500);
                // This polls like StoreReports, until the global stationery reads back equal to
                // the stored one, at most 10 s.
                for (int tries = 0; tries < 20 && !object.Equals(GetPageReport(llProject), Report); tries++)
                {
                    Thread.Sleep(500);
                }
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        internal static bool ResetPageReport(global::combit.ListLabel12.LlProject llProject)
        {
            // The default button is No, and only Yes goes on to the reset.
            if (DialogResult.No == MessageBox.Show("Wollen Sie das Briefpapier auf den Auslieferungszustand zurücksetzen? " + Environment.NewLine + Environment.NewLine + "Alle eigenen Einstellungen gehen dabei verloren!", "Briefpapier zurücksetzen", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2))
            {
                return false;
            }
            ResetPageReportImp(llProject);
            return true;
        }

        /// <summary>
        /// Resets the global config entry for the project type without asking for confirmation.
        /// </summary>
        internal static void ResetPageReportImp(global::combit.ListLabel12.LlProject llProject)
        {
            string configName = EnumProperties<ReportSettings.BerichtsTypen>.GetDefaultValue((ReportSettings.BerichtsTypen)llProject) as string;
            if (string.IsNullOrEmpty(configName))
            {
                return;
            }
            Cursor.Current = Cursors.WaitCursor;
            ConfigAccess.ResetConfig(null, configName, DbConfigLevel.Global, typeof(LL12PrintAdapter).Assembly.GetName());
            Cursor.Current = Cursors.Default;
        }

        private string GetNewReportName()
        {
            return GetNewReportName(null, true);
        }

        /// <summary>
        /// Gathers the trimmed names from both packs. When renaming (MustChange false), names equal
        /// to Standard are left out, so the current name stays allowed. The comparison uses the
        /// untrimmed names.
        /// </summary>
        private string GetNewReportName(string Standard, bool MustChange)
        {
            List<string> existingNames = new List<string>();
            foreach (ReportContainerPack pack in GetReports())
            {
                if (pack != null && pack.Reports != null)
                {
                    foreach (ReportContainer report in pack.Reports)
                    {
                        if (MustChange || !string.Equals(Standard, report.DisplayName))
                        {
                            existingNames.Add(report.DisplayName.Trim());
                        }
                    }
                }
            }

            string title = null;
            // With no suggested name, the owner's display name is used. A dialog title is set only
            // when renaming.
            if (string.IsNullOrEmpty(Standard))
            {
                Standard = PrintJobInfos.PrintJobOwnerDisplay;
            }
            else if (!MustChange)
            {
                title = "Druckbericht-Name einstellen";
            }

            using (GetNewNameDialog dialog = new GetNewNameDialog(title, existingNames))
            {
                dialog.NewName = Standard;
                if (dialog.ShowDialog() == DialogResult.Cancel)
                {
                    return null;
                }
                // The entered name is trimmed before it is returned.
                Standard = dialog.NewName.Trim();
            }
            return Standard;
        }

        /// <summary>
        /// Example: owner "X" gives "LL12Print.X", and the user pack is read and written under
        /// "UserLL12Print.X".
        /// </summary>
        private string GetConfigName(PrintJob printJob)
        {
            return string.Format("LL12Print.{0}", printJob.PrintJobOwner);
        }

        private string GetConfigPath(PrintJob printJob)
        {
            return null;
        }

        #endregion

        #region Plugin

        public Type PluginType
        {
            // The adapter presents itself to the plugin system as an IPrintAdapter.
            get { return typeof(IPrintAdapter); }
        }

        public void Initialize(PluginInitInfo PluginInit, FrameworksGlobalObjects ObjectBag)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// IsEqual relies on Equals, while IsEqualInstance requires the very same object.
        /// </summary>
        public bool IsEqual(IPluginEqualityHandling Testee)
        {
            return this.Equals(Testee);
        }

        public bool IsEqualInstance(IPluginEqualityHandling Testee)
        {
            return object.ReferenceEquals(this, Testee);
        }

        #endregion
    }
}
