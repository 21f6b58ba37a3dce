// Stand-in for the List & Label 12 engine (combit): callback structures, preview and designer objects.
// The stand-in engine raises no callbacks; the structures exist so that the wrapper's callback dispatch compiles and runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace combit.ListLabel12
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct LlDrawUserObj { public string Name; public string Contents; public string Parameters; public Rectangle Rect; public bool IsDesignMode; }
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct LlEditUserObj { public string Name; public string Parameters; }
    [StructLayout(LayoutKind.Sequential)]
    public struct LlTableLine { public int Line; public Rectangle Rect; }
    [StructLayout(LayoutKind.Sequential)]
    public struct LlTableField { public int Line; public int Field; public Rectangle Rect; }
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct LlExtFct { public string Name; public int ArgCount; public string Result; }
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct LlObject { public string Name; public Rectangle Rect; }
    [StructLayout(LayoutKind.Sequential)]
    public struct LlPage { public int Page; public Rectangle Rect; }
    [StructLayout(LayoutKind.Sequential)]
    public struct LlProjectStruct { public int Page; public Rectangle Rect; }
    [StructLayout(LayoutKind.Sequential)]
    public struct LlMeterInfo { public int Total; public int Current; }
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct LlPrinter { public string Printer; public int Result; }
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct LlPrintJobInfo { public int JobId; public string Device; }

    public enum LlHelpType { Context = 0, Index = 1 }
    public enum LlViewerButtonState { Default = 0, Enabled = 1, Disabled = 2, Hidden = 3 }

    /// <summary>The designer window handed to menu callbacks.</summary>
    public class DesignerWindow
    {
    }

    /// <summary>The preview window handed to viewer callbacks.</summary>
    public class ViewerWindow
    {
    }

    /// <summary>A preview file the engine wrote (the stand-in's plain document).</summary>
    public class PreviewFile : IDisposable
    {
        public PreviewFile(string fileName, bool readOnly)
        {
            FileName = fileName;
            ReadOnly = readOnly;
        }

        public string FileName { get; private set; }
        public bool ReadOnly { get; private set; }

        public string ReadText() { return File.Exists(FileName) ? File.ReadAllText(FileName) : string.Empty; }

        public void Dispose() { }
    }

    /// <summary>Prints a preview file's text through a PrintDocument.</summary>
    public class ListLabelDocument : PrintDocument
    {
        private string[] lines;
        private int next;

        public ListLabelDocument() { }
        public ListLabelDocument(PreviewFile previewFile) { PreviewFile = previewFile; }

        public PreviewFile PreviewFile { get; set; }

        protected override void OnBeginPrint(PrintEventArgs e)
        {
            lines = (PreviewFile == null ? string.Empty : PreviewFile.ReadText()).Split('\n');
            next = 0;
            base.OnBeginPrint(e);
        }

        /// <summary>
        /// Here each page holds the preview file's text lines in a 9-point monospace font, filled
        /// from the top margin until the next line would cross the bottom margin, with more pages
        /// while lines remain; the List &amp; Label class prints the preview's report pages
        /// instead.
        /// </summary>
        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            using (var font = new Font(FontFamily.GenericMonospace, 9))
            {
                float y = e.MarginBounds.Top;
                while (next < lines.Length && y + font.Height < e.MarginBounds.Bottom)
                {
                    e.Graphics.DrawString(lines[next++].TrimEnd('\r'), font, Brushes.Black, e.MarginBounds.Left, y);
                    y += font.Height;
                }
            }
            e.HasMorePages = next < lines.Length;
            base.OnPrintPage(e);
        }
    }

    /// <summary>Shows a preview file's text.</summary>
    public class ListLabelPreviewControl : UserControl
    {
        private readonly TextBox text = new TextBox { Multiline = true, ReadOnly = true, Dock = DockStyle.Fill, ScrollBars = ScrollBars.Both };
        private string fileName = string.Empty;

        public ListLabelPreviewControl() { Controls.Add(text); }

        /// <summary>
        /// Setting a path here loads the file as plain text into a read-only text box, and a null,
        /// empty or missing path leaves it empty, whereas the List &amp; Label control shows the
        /// preview's pages.
        /// </summary>
        public string FileName
        {
            get { return fileName; }
            set
            {
                fileName = value ?? string.Empty;
                text.Text = fileName.Length > 0 && File.Exists(fileName) ? File.ReadAllText(fileName) : string.Empty;
            }
        }
    }

    public interface IDesignerFunctionEnumeration
    {
        IDesignerFunctionEnumeration Clone();
        void Next(int size, out object functions, out int count);
        void Reset();
        void Skip(int value);
    }

    public interface IDesignerObjectEnumeration
    {
        IDesignerObjectEnumeration Clone();
        void Next(int size, out object functions, out int count);
        void Reset();
        void Skip(int value);
    }

    /// <summary>A function the designer offers.</summary>
    public class DesignerFunction
    {
        public string FunctionName { get; set; }
        public string Description { get; set; }
        public string GroupName { get; set; }
        public int MinimalParameters { get; set; }
        public int MaximumParameters { get; set; }
        public LlParamType ResultType { get; set; }
        public DesignerFunctionParameter Parameter1 { get; set; }

        /// <summary>Raised when a report expression calls the function; the handler sets the result.</summary>
        public event EvaluateFunctionHandler EvaluateFunction;

        /// <summary>Evaluates the function for the given arguments through its handler.</summary>
        public object Evaluate(params object[] arguments)
        {
            var e = new EvaluateFunctionEventArgs(arguments ?? new object[0]);
            EvaluateFunctionHandler handler = EvaluateFunction;
            if (handler != null) handler(this, e);
            return e.ResultValue;
        }
    }

    /// <summary>A parameter of a designer function.</summary>
    public class DesignerFunctionParameter
    {
        public DesignerFunctionParameter(string description) { Description = description; }
        public string Description { get; set; }
        public LlParamType Type { get; set; }
    }

    /// <summary>An object the designer offers.</summary>
    public class DesignerObject
    {
        public string ObjectName { get; set; }
        public string Description { get; set; }
    }

    public class DesignerFunctionCollection : IEnumerable
    {
        private readonly List<DesignerFunction> items = new List<DesignerFunction>();
        public int Count { get { return items.Count; } }
        public void Add(DesignerFunction function) { items.Add(function); }
        public DesignerFunctionEnumerator GetEnumerator() { return new DesignerFunctionEnumerator(items); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        public class DesignerFunctionEnumerator : IEnumerator
        {
            private readonly List<DesignerFunction> items;
            private int index = -1;
            internal DesignerFunctionEnumerator(List<DesignerFunction> items) { this.items = items; }
            public object Current { get { return items[index]; } }
            public bool MoveNext() { return ++index < items.Count; }
            public void Reset() { index = -1; }
        }
    }

    public class DesignerObjectCollection : IEnumerable
    {
        private readonly List<DesignerObject> items = new List<DesignerObject>();
        public int Count { get { return items.Count; } }
        public void Add(DesignerObject designerObject) { items.Add(designerObject); }
        public DesignerObjectEnumerator GetEnumerator() { return new DesignerObjectEnumerator(items); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        public class DesignerObjectEnumerator : IEnumerator
        {
            private readonly List<DesignerObject> items;
            private int index = -1;
            internal DesignerObjectEnumerator(List<DesignerObject> items) { this.items = items; }
            public object Current { get { return items[index]; } }
            public bool MoveNext() { return ++index < items.Count; }
            public void Reset() { index = -1; }
        }
    }
}
