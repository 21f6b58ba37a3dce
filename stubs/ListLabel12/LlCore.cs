// Stand-in for the List & Label 12 engine (combit): LlCore keeps the job's options, variables, fields and tables and,
// at LlPrintEnd, writes what was printed as a plain document into the output file (text for print and preview, a file
// with the PDF name for PDF, CSV for Excel, an .eml file for mail; a print on the printer as text into the stand-in
// printer's folder, ~/ListLabel12 printer, a fax as text with its number into ~/ListLabel12 fax). The designer and the
// dialogs do nothing visible.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;

namespace combit.ListLabel12
{
    public delegate int LlCallbackHandler(short nMsg, IntPtr lParam, int lUserParam);

    public class LlCore : IDisposable
    {
        private static readonly ConditionalWeakTable<object, LlCore> CoresByOwner = new ConditionalWeakTable<object, LlCore>();
        private static readonly Dictionary<int, WeakReference> CoresByHandle = new Dictionary<int, WeakReference>();
        private static int NextHandle = 1;

        private readonly Dictionary<LlOption, int> options = new Dictionary<LlOption, int>();
        private readonly Dictionary<LlOptionString, string> optionStrings = new Dictionary<LlOptionString, string>();
        private readonly Dictionary<LlPrintOption, int> printOptions = new Dictionary<LlPrintOption, int>();
        private readonly Dictionary<LlPrintOptionString, string> printOptionStrings = new Dictionary<LlPrintOptionString, string>();
        private readonly Dictionary<string, string> exportParameters = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, string> projectParameters = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, int> expressions = new Dictionary<string, int>();
        private readonly Dictionary<int, string> expressionTexts = new Dictionary<int, string>();

        internal readonly Dictionary<string, string> Variables = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        internal readonly Dictionary<string, string> Fields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        internal readonly List<string> FieldOrder = new List<string>();

        private readonly List<string> rootTables = new List<string>();
        private readonly Dictionary<string, string> tableRelations = new Dictionary<string, string>();
        private readonly Dictionary<string, List<string>> sortOrders = new Dictionary<string, List<string>>();
        private int currentTable;
        // the master table (AutoMasterMode AsVariables): its rows come as variables, one report part each; its sub-tables are the printed tables
        private string masterTable;
        private readonly Dictionary<string, string> tableParents = new Dictionary<string, string>();
        // the sub-tables being printed for the current row: the table and its siblings still to come
        private readonly Stack<KeyValuePair<string, Queue<string>>> subTables = new Stack<KeyValuePair<string, Queue<string>>>();

        private bool printing;
        private LlPrintMode printMode;
        private string projectFile;
        private string printTitle;
        private string previewTempPath = string.Empty;
        private readonly List<Dictionary<string, string>> pages = new List<Dictionary<string, string>>();
        private readonly List<string[]> rows = new List<string[]>();
        private string[] rowHeader;

        public LlCore(object owner)
        {
            Owner = owner;
            Handle = NextHandle++;
            if (owner != null) CoresByOwner.Add(owner, this);
            lock (CoresByHandle) CoresByHandle[Handle] = new WeakReference(this);
        }

        internal static LlCore For(object owner)
        {
            LlCore core;
            return owner != null && CoresByOwner.TryGetValue(owner, out core) ? core : null;
        }

        public object Owner { get; private set; }
        public int Handle { get; private set; }
        public string FileNamePendingPrint { get; set; }

        /// <summary>A print job is running (between LlPrintWithBoxStart and LlPrintEnd).</summary>
        public bool IsPrinting { get { return printing; } }

        /// <summary>The folder of the stand-in printer ("Stand-in printer" on FILE:): ~/ListLabel12 printer.</summary>
        public static string PrinterFolder
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "ListLabel12 printer"); }
        }

        /// <summary>The folder of the stand-in fax (export MSFAX): ~/ListLabel12 fax.</summary>
        public static string FaxFolder
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "ListLabel12 fax"); }
        }

        /// <summary>The file the last print job wrote.</summary>
        public string LastOutputFile { get; private set; }

        #region job and options
        public int LlJobOpen(int language) { return Handle; }
        public int LlJobOpenLCID(int lcid) { return Handle; }
        public void LlJobClose() { printing = false; }
        public void LlSetDebug(LlDebug debug) { }
        public void LlSetDlgboxMode(int flags) { }
        public void LlSetNotificationCallback(LlCallbackHandler callback) { notification = callback; }
        private LlCallbackHandler notification;

        /// <summary>Hands a notification with its structure to the registered callback, as the engine does while it draws.</summary>
        private void Notify(short message, object data)
        {
            if (notification == null) return;
            IntPtr p = Marshal.AllocHGlobal(Marshal.SizeOf(data));
            try
            {
                Marshal.StructureToPtr(data, p, false);
                notification(message, p, 0);
            }
            finally
            {
                // the callback writes the structure back (freeing what it replaces), so only the block is freed here
                Marshal.FreeHGlobal(p);
            }
        }

        public void LlSetOption(LlOption option, int value) { options[option] = value; }
        public void LlSetOption(int option, int value) { options[(LlOption)option] = value; }
        public int LlGetOption(LlOption option) { int v; return options.TryGetValue(option, out v) ? v : 0; }
        public void LlSetOptionString(LlOptionString option, string value) { optionStrings[option] = value; }
        public string LlGetOptionString(LlOptionString option) { string v; return optionStrings.TryGetValue(option, out v) ? v : string.Empty; }

        public void LlPrintSetOption(LlPrintOption option, int value) { printOptions[option] = value; }
        public int LlPrintGetOption(LlPrintOption option)
        {
            int v;
            if (printOptions.TryGetValue(option, out v)) return v;
            switch (option)
            {
                case LlPrintOption.Copies: case LlPrintOption.CopiesSupported: case LlPrintOption.Page: return 1;
                case LlPrintOption.LastPage: return int.MaxValue;
                default: return 0;
            }
        }
        public void LlPrintSetOptionString(LlPrintOptionString option, string value) { printOptionStrings[option] = value; }
        public void LlPrintSetOptionString(int option, string value) { printOptionStrings[(LlPrintOptionString)option] = value; }
        public string LlPrintGetOptionString(LlPrintOptionString option) { string v; return printOptionStrings.TryGetValue(option, out v) ? v : string.Empty; }

        public void LlXSetParameter(LlExtensionType type, string extension, string key, string value) { exportParameters[extension + "|" + key] = value; }
        public string LlXGetParameter(LlExtensionType type, string extension, string key)
        {
            string v;
            return exportParameters.TryGetValue(extension + "|" + key, out v) ? v : string.Empty;
        }

        public void LlSetDefaultProjectParameter(string name, string value, LlProjectParameterFlag flags) { projectParameters[name] = value; }
        public string LlGetDefaultProjectParameter(string name) { string v; return projectParameters.TryGetValue(name, out v) ? v : string.Empty; }

        /// <summary>
        /// A project parameter; evaluated, a value naming a variable or field gives that one's contents
        /// and a quoted value gives the text inside the quotes.
        /// </summary>
        public string LlPrintGetProjectParameter(string name, bool evaluated)
        {
            string value = LlGetDefaultProjectParameter(name);
            if (!evaluated || value.Length == 0) return value;
            string contents;
            if (Variables.TryGetValue(value, out contents) || Fields.TryGetValue(value, out contents)) return contents;
            return value.Trim('"');
        }

        private static LlCore ForHandle(int handle)
        {
            WeakReference reference;
            lock (CoresByHandle)
                return CoresByHandle.TryGetValue(handle, out reference) ? reference.Target as LlCore : null;
        }

        /// <summary>
        /// The native call of the same name (cull12): with no buffer it returns the length needed (with the
        /// terminating character), else it fills the buffer and returns 0; -1 for an unknown job.
        /// </summary>
        public static int LlPrintGetProjectParameterW(int hLlJob, string sParameter, int bEvaluated, char[] pszBuffer, int nBufSize, ref uint pnFlags)
        {
            LlCore core = ForHandle(hLlJob);
            if (core == null) return -1;
            string value = core.LlPrintGetProjectParameter(sParameter, bEvaluated != 0) + "\0";
            if (pszBuffer == null) return value.Length;
            int count = Math.Min(nBufSize, Math.Min(pszBuffer.Length, value.Length));
            value.CopyTo(0, pszBuffer, 0, count);
            return 0;
        }

        /// <summary>
        /// The native call of the same name (cull12): the stand-in keeps no printer in its printer files,
        /// so it reports none (sizes 0, result -1).
        /// </summary>
        public static int LlGetPrinterFromPrinterFileW(int hLlJob, int nObjType, string pszObjName, int nPrinter, char[] pszPrinter, ref uint pnSizePrn, IntPtr DevMode, ref uint pnSizeDm)
        {
            pnSizePrn = 0;
            pnSizeDm = 0;
            return -1;
        }
        public void LlSetPrinterInPrinterFile(LlProject project, string file, LlPrinterIndex index, object printerSettings) { }
        #endregion

        #region designer and dialogs: nothing visible
        /// <summary>The designer saves the project (a missing one as an empty project) with its sketch file.</summary>
        public void LlDefineLayout(IntPtr parent, string title, LlProject project, string file)
        {
            LlCreateSketch(project, file);
        }
        /// <summary>
        /// Writes the project's sketch (preview) file, the project's name with 'v' as last letter (x.lst: x.lsv);
        /// a missing project is written as an empty one first.
        /// </summary>
        public void LlCreateSketch(LlProject project, string file)
        {
            if (string.IsNullOrEmpty(file)) return;
            string dir = Path.GetDirectoryName(file);
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            if (!File.Exists(file)) File.WriteAllText(file, "List & Label stand-in project " + project + Environment.NewLine);
            File.WriteAllText(file.Substring(0, file.Length - 1) + "v", "List & Label stand-in sketch of " + Path.GetFileName(file) + Environment.NewLine);
        }
        public void LlSelectFileDlgTitleEx(IntPtr parent, string title, LlProject project, ref string file) { }
        public void LlPrintOptionsDialog(IntPtr parent, string title) { }
        public void LlDesignerProhibitAction(int menuId) { }
        public void LlDesignerProhibitEditingObject(string name) { }
        public void LlDesignerProhibitFunction(string name) { }
        public void LlViewerProhibitAction(int menuId) { }
        public void LlPreviewSetTempPath(string path) { previewTempPath = path ?? string.Empty; }
        public string TempPath { get { return previewTempPath; } }
        public void LlPreviewDisplay(string project, string path, IntPtr parent) { }
        public void LlPreviewDeleteFiles(string project, string path) { }
        public void LlPrintGetPrinterInfo(ref string printerName, ref string printerPort)
        {
            printerName = "Stand-in printer";
            printerPort = "FILE:";
        }
        public void LlPrintSetBoxText(string text, int percentage) { }
        #endregion

        #region data definition
        public void LlDefineVariableExt(string name, string contents, int type)
        {
            Variables[name] = contents;
        }
        public void LlDefineFieldExt(string name, string contents, int type)
        {
            if (!Fields.ContainsKey(name)) FieldOrder.Add(name);
            Fields[name] = contents;
        }
        public void LlDefineVariableStart() { Variables.Clear(); }
        public void LlDefineFieldStart() { Fields.Clear(); FieldOrder.Clear(); }

        public void LlDbAddTable(string table)
        {
            if (table == null) { rootTables.Clear(); tableRelations.Clear(); tableParents.Clear(); sortOrders.Clear(); masterTable = null; return; }
            if (!rootTables.Contains(table)) rootTables.Add(table);
        }
        public void LlDbAddTableRelation(string child, string parent, string relation) { tableRelations[child] = relation; tableParents[child] = parent; }
        public void LlDbAddTableSortOrder(string table, string sortOrder, string displayName)
        {
            List<string> list;
            if (!sortOrders.TryGetValue(table, out list)) sortOrders[table] = list = new List<string>();
            list.Add(sortOrder);
        }
        public void LlDbSetMasterTable(string table) { masterTable = table; }

        /// <summary>The tables without relation; with a master table, the master's sub-tables (the master's rows are the variables).</summary>
        private IEnumerable<string> PrintedTables
        {
            get
            {
                string parent;
                return rootTables.Where(t => masterTable == null ? !tableRelations.ContainsKey(t) : tableParents.TryGetValue(t, out parent) && parent == masterTable);
            }
        }
        public int LlPrintDbGetRootTableCount() { return PrintedTables.Count(); }
        public string LlPrintDbGetCurrentTable() { return LlPrintDbGetCurrentTable(false); }
        public string LlPrintDbGetCurrentTable(bool withPath)
        {
            if (subTables.Count > 0) return subTables.Peek().Key;
            var tables = PrintedTables.ToList();
            return currentTable < tables.Count ? tables[currentTable] : string.Empty;
        }
        public string LlPrintDbGetCurrentTableRelation()
        {
            string rel;
            return tableRelations.TryGetValue(LlPrintDbGetCurrentTable(), out rel) ? rel : string.Empty;
        }
        public string LlPrintDbGetCurrentTableSortOrder() { return string.Empty; }

        /// <summary>Every field and variable counts as used, so all given data reaches the document.</summary>
        public bool LlPrintIsFieldUsed(string name) { return true; }
        public bool LlPrintIsVariableUsed(string name) { return true; }
        #endregion

        #region expressions: a plain lookup of variables and fields
        public int LlExprParse(string expression, bool includeFields)
        {
            int handle = expressionTexts.Count + 1;
            expressionTexts[handle] = expression;
            return handle;
        }
        public string LlExprError() { return string.Empty; }
        public object LlExprEvaluateVar(int handle)
        {
            string text, value;
            if (!expressionTexts.TryGetValue(handle, out text)) return null;
            if (Variables.TryGetValue(text, out value) || Fields.TryGetValue(text, out value)) return value;
            return text.Trim('"');
        }
        public void LlExprFree(int handle) { expressionTexts.Remove(handle); }
        #endregion

        #region printing
        public void LlPrintWithBoxStart(LlProject project, string file, LlPrintMode mode, LlBoxType box, IntPtr parent, string title)
        {
            printing = true;
            printMode = mode;
            projectFile = file;
            printTitle = title;
            pages.Clear();
            rows.Clear();
            rowHeader = null;
            currentTable = 0;
            subTables.Clear();
            printOptions[LlPrintOption.Page] = 1;
        }

        /// <summary>Takes the page's variables; the page always has room.</summary>
        public bool LlPrint()
        {
            if (!printing) throw new LL_Not_Yet_Printing_Exception("Not yet printing");
            pages.Add(new Dictionary<string, string>(Variables));
            // the page's object is drawn (LL_CMND_DRAW_OBJECT)
            Notify(20, new LlObject());
            return true;
        }

        /// <summary>Takes one table line of the current fields; a table with related tables asks for their rows (-996).</summary>
        public int LlPrintFields()
        {
            if (!printing) throw new LL_Not_Yet_Printing_Exception("Not yet printing");
            if (rowHeader == null) rowHeader = FieldOrder.ToArray();
            string table = LlPrintDbGetCurrentTable();
            // a line holds its own table's fields; other tables' fields stay empty
            rows.Add(rowHeader.Select(f => { string v; return (!rootTables.Contains(f.Split('.')[0]) || f.StartsWith(table + ".")) && Fields.TryGetValue(f, out v) ? v : string.Empty; }).ToArray());
            // a table being printed is not printed again as its own sub-table (a relation of a table to itself or back to a table above)
            var children = new Queue<string>(rootTables.Where(t => { string p; return tableParents.TryGetValue(t, out p) && p == table && t != table && !subTables.Any(s => s.Key == t); }));
            if (children.Count == 0) return 0;
            subTables.Push(new KeyValuePair<string, Queue<string>>(children.Dequeue(), children));
            return -996;
        }

        /// <summary>
        /// Ends the current table: a sub-table hands on to its next sibling (-996) or back to its parent's rows;
        /// the next root table follows (-996) while there is one.
        /// </summary>
        public int LlPrintFieldsEnd()
        {
            if (subTables.Count > 0)
            {
                Queue<string> siblings = subTables.Pop().Value;
                if (siblings.Count == 0) return 0;
                subTables.Push(new KeyValuePair<string, Queue<string>>(siblings.Dequeue(), siblings));
                return -996;
            }
            currentTable++;
            return currentTable < LlPrintDbGetRootTableCount() ? -996 : 0;
        }

        public void LlPrintResetProjectState() { currentTable = 0; subTables.Clear(); }
        public void LlPrintDeclareChartRow(LlDeclareChartRow row) { }

        public void LlPrintEnd() { LlPrintEnd(0); }
        public void LlPrintEnd(int pages)
        {
            if (!printing) return;
            printing = false;
            if (printMode == LlPrintMode.LL_PRINTMODE_DESIGN || printMode == LlPrintMode.LL_PRINTMODE_DESIGN_EXTENDED || printMode == LlPrintMode.LL_PRINTMODE_NOPRINT) return;
            WriteDocument();
        }

        private void WriteDocument()
        {
            string target = printMode == LlPrintMode.Export ? LlPrintGetOptionString(LlPrintOptionString.ExportTarget) : string.Empty;
            string name = Path.GetFileNameWithoutExtension(string.IsNullOrEmpty(projectFile) ? "Druck" : projectFile);
            string path = LlXGetParameter(LlExtensionType.Export, target, "Export.Path");
            string file = LlXGetParameter(LlExtensionType.Export, target, "Export.File");
            string upper = target.ToUpperInvariant();
            if ((printMode == LlPrintMode.Normal || upper == "MSFAX") && string.IsNullOrEmpty(path))
            {
                // printed on the stand-in printer (or sent on the stand-in fax): the document stays in its folder, named after the job's title
                path = upper == "MSFAX" ? FaxFolder : PrinterFolder;
                string title = string.Join("_", (string.IsNullOrEmpty(printTitle) ? name : printTitle).Split(Path.GetInvalidFileNameChars().Concat(new[] { ':' }).ToArray()));
                name = title;
                for (int n = 2; File.Exists(Path.Combine(path, name + ".txt")); n++)
                    name = title + " (" + n + ")";
            }
            if (string.IsNullOrEmpty(path)) path = previewTempPath.Length > 0 ? previewTempPath : (string.IsNullOrEmpty(projectFile) ? Path.GetTempPath() : Path.GetDirectoryName(Path.GetFullPath(projectFile)));
            if (string.IsNullOrEmpty(file))
                file = name + (upper == "PDF" ? ".pdf" : upper == "XLS" || upper == "XLSX" ? ".csv" : upper == "MSG" || upper == "EML" ? ".eml" : upper == "HTML" ? ".htm" : printMode == LlPrintMode.Preview || printMode == LlPrintMode.PreviewControl ? ".ll" : ".txt");
            Directory.CreateDirectory(path);
            string output = Path.Combine(path, file);
            string text = upper == "XLS" || upper == "XLSX" ? RenderCsv() : RenderText();
            if (upper == "MSG" || upper == "EML") text = RenderMail(text);
            if (upper == "MSFAX") text = "Fax: " + LlPrintGetProjectParameter("LL.FAX.RecipNumber", true) + Environment.NewLine + Environment.NewLine + text;
            File.WriteAllText(output, text, Encoding.UTF8);
            LastOutputFile = output;
        }

        private string RenderText()
        {
            var sb = new StringBuilder();
            int n = 0;
            foreach (var page in pages)
            {
                sb.AppendLine("--- " + (++n) + " ---");
                foreach (var kv in page.OrderBy(k => k.Key, StringComparer.Ordinal)) sb.AppendLine(kv.Key + ": " + kv.Value);
            }
            if (rowHeader != null)
            {
                sb.AppendLine(string.Join("\t", rowHeader));
                foreach (var row in rows) sb.AppendLine(string.Join("\t", row));
            }
            return sb.ToString();
        }

        private string RenderCsv()
        {
            var sb = new StringBuilder();
            Func<string, string> q = s => "\"" + (s ?? string.Empty).Replace("\"", "\"\"") + "\"";
            if (masterTable != null && pages.Count > 0)
            {
                // one line per master row: the variables of its report part
                string[] names = pages[0].Keys.ToArray();
                sb.AppendLine(string.Join(";", names.Select(q)));
                foreach (var page in pages) sb.AppendLine(string.Join(";", names.Select(n => { string v; return q(page.TryGetValue(n, out v) ? v : string.Empty); })));
            }
            if (rowHeader != null)
            {
                sb.AppendLine(string.Join(";", rowHeader.Select(q)));
                foreach (var row in rows) sb.AppendLine(string.Join(";", row.Select(q)));
            }
            else if (pages.Count > 0 && masterTable == null)
                foreach (var kv in pages[pages.Count - 1]) sb.AppendLine(q(kv.Key) + ";" + q(kv.Value));
            return sb.ToString();
        }

        private string RenderMail(string body)
        {
            var sb = new StringBuilder();
            foreach (string header in new[] { "To", "CC", "BCC", "Subject", "From" })
            {
                string v = LlPrintGetProjectParameter("LL.MAIL." + header, true);
                if (string.IsNullOrEmpty(v)) v = LlXGetParameter(LlExtensionType.Export, "MSG", "Export.Mail." + header);
                if (!string.IsNullOrEmpty(v)) sb.AppendLine(header + ": " + v);
            }
            sb.AppendLine("MIME-Version: 1.0");
            sb.AppendLine("Content-Type: text/plain; charset=utf-8");
            sb.AppendLine();
            sb.Append(body);
            return sb.ToString();
        }
        #endregion

        public void Dispose()
        {
            if (Handle == -1) return;
            LlJobClose();
            lock (CoresByHandle) CoresByHandle.Remove(Handle);
            Handle = -1;
        }
    }
}
