// Stand-in for the List & Label 12 engine (combit): event arguments and handlers of the engine's events.
using System;
using System.Collections;
using System.Drawing;

namespace combit.ListLabel12
{
    public class DrawUserObjectEventArgs : EventArgs
    {
        public DrawUserObjectEventArgs(LlDrawUserObj data) { CallbackData = data; }
        public LlDrawUserObj CallbackData;
        public string Name { get { return CallbackData.Name; } }
        /// <summary>The object's evaluated contents.</summary>
        public object Contents { get { return CallbackData.Contents; } }
        /// <summary>The parameter string the object was given in the designer.</summary>
        public string Parameters { get { return CallbackData.Parameters; } }
        public Rectangle ClipRectangle { get { return CallbackData.Rect; } }
        /// <summary>
        /// Drawing goes onto a one-pixel bitmap that is made on first use, so nothing drawn here
        /// reaches any page or output in this stub, unlike List &amp; Label, which hands over the
        /// Graphics of the device being printed or previewed.
        /// </summary>
        public Graphics Graphics { get { return graphics ?? (graphics = Graphics.FromImage(canvas)); } }
        private readonly Bitmap canvas = new Bitmap(1, 1);
        private Graphics graphics;
        public void Dispose() { if (graphics != null) graphics.Dispose(); canvas.Dispose(); }
    }

    public class EditUserObjectEventArgs : EventArgs
    {
        public EditUserObjectEventArgs(LlEditUserObj data) { CallbackData = data; }
        public LlEditUserObj CallbackData;
        public string Name { get { return CallbackData.Name; } }
        /// <summary>The object's parameter string; the handler sets the edited one.</summary>
        public string Parameters { get { return CallbackData.Parameters; } set { CallbackData.Parameters = value; } }
    }

    public class DrawTableLineEventArgs : EventArgs
    {
        public DrawTableLineEventArgs(LlTableLine data) { CallbackData = data; }
        public LlTableLine CallbackData;
        public void Dispose() { }
    }

    public class DrawTableFieldEventArgs : EventArgs
    {
        public DrawTableFieldEventArgs(LlTableField data) { CallbackData = data; }
        public LlTableField CallbackData;
        public void Dispose() { }
    }

    public class EvaluateEventArgs : EventArgs
    {
        public EvaluateEventArgs(LlExtFct data) { CallbackData = data; }
        public LlExtFct CallbackData;
    }

    public class DrawObjectEventArgs : EventArgs
    {
        public DrawObjectEventArgs(LlObject data) { CallbackData = data; }
        public LlObject CallbackData;
        public bool HideObject { get; set; }
        public void Dispose() { }
    }

    public class DrawPageEventArgs : EventArgs
    {
        public DrawPageEventArgs(LlPage data) { CallbackData = data; }
        public LlPage CallbackData;
        public void Dispose() { }
    }

    public class DrawProjectEventArgs : EventArgs
    {
        public DrawProjectEventArgs(LlProjectStruct data) { CallbackData = data; }
        public LlProjectStruct CallbackData;
        public void Dispose() { }
    }

    public class InfoMeterEventArgs : EventArgs
    {
        public InfoMeterEventArgs(LlMeterInfo data) { CallbackData = data; }
        public LlMeterInfo CallbackData;
    }

    public class HostPrinterEventArgs : EventArgs
    {
        public HostPrinterEventArgs(LlPrinter data) { CallbackData = data; }
        public LlPrinter CallbackData;
        public int ResultValue { get; set; }
    }

    public class ChangeDCPropertiesCreateEventArgs : EventArgs
    {
        public ChangeDCPropertiesCreateEventArgs(LlPrinter data) { CallbackData = data; }
        public LlPrinter CallbackData;
    }

    public class ChangeDCPropertiesDocEventArgs : EventArgs
    {
        public ChangeDCPropertiesDocEventArgs(LlPrinter data) { CallbackData = data; }
        public LlPrinter CallbackData;
    }

    public class ChangeDCPropertiesPageEventArgs : EventArgs
    {
        public ChangeDCPropertiesPageEventArgs(LlPrinter data) { CallbackData = data; }
        public LlPrinter CallbackData;
    }

    public class PrintJobInfoEventArgs : EventArgs
    {
        public PrintJobInfoEventArgs(LlPrintJobInfo data) { CallbackData = data; }
        public LlPrintJobInfo CallbackData;
    }

    public class ExpressionErrorEventArgs : EventArgs
    {
        public ExpressionErrorEventArgs(string text) { Error = text; }
        public string Error { get; private set; }
        public string ErrorText { get { return Error; } }
    }

    public class SaveFilenameEventArgs : EventArgs
    {
        public SaveFilenameEventArgs(string text) { FileName = text; }
        public string FileName { get; private set; }
    }

    public class VariableHelpTextEventArgs : EventArgs
    {
        public VariableHelpTextEventArgs(string text) { Variable = text; }
        public string Variable { get; private set; }
        public string HelpText { get; set; }
    }

    public class ShowHelpEventArgs : EventArgs
    {
        public ShowHelpEventArgs(LlHelpType type, int id, DesignerWindow window) { HelpType = type; Id = id; Window = window; }
        public LlHelpType HelpType { get; private set; }
        public int Id { get; private set; }
        public DesignerWindow Window { get; private set; }
        public bool IsProcessed { get; set; }
    }

    public class EnableMenuEventArgs : EventArgs
    {
        public EnableMenuEventArgs(IntPtr menu, DesignerWindow window) { Menu = menu; Window = window; }
        public IntPtr Menu { get; private set; }
        public DesignerWindow Window { get; private set; }
    }

    public class ModifyMenuEventArgs : EventArgs
    {
        public ModifyMenuEventArgs(IntPtr menu, DesignerWindow window) { Menu = menu; Window = window; }
        public IntPtr Menu { get; private set; }
        public DesignerWindow Window { get; private set; }
    }

    public class SelectMenuEventArgs : EventArgs
    {
        public SelectMenuEventArgs(int menuId, DesignerWindow window) { MenuId = menuId; Window = window; }
        public int MenuId { get; private set; }
        public DesignerWindow Window { get; private set; }
        public bool IsProcessed { get; set; }
    }

    public class ViewerButtonStateEventArgs : EventArgs
    {
        public ViewerButtonStateEventArgs(int buttonId, LlViewerButtonState state, ViewerWindow window) { ButtonId = buttonId; State = state; Window = window; }
        public int ButtonId { get; private set; }
        public LlViewerButtonState State { get; set; }
        public ViewerWindow Window { get; private set; }
    }

    public class ViewerButtonClickedEventArgs : EventArgs
    {
        public ViewerButtonClickedEventArgs(int buttonId, ViewerWindow window) { ButtonId = buttonId; Window = window; }
        public int ButtonId { get; private set; }
        public ViewerWindow Window { get; private set; }
        public bool IsProcessed { get; set; }
    }

    public class EvaluateFunctionEventArgs : EventArgs
    {
        private readonly object[] arguments;
        public EvaluateFunctionEventArgs(object[] arguments) { this.arguments = arguments; }
        /// <summary>The number of arguments given.</summary>
        public int Parameters { get { return arguments.Length; } }
        public object Parameter1 { get { return arguments.Length > 0 ? arguments[0] : null; } }
        public object ResultValue { get; set; }
    }

    public class DefineElementsEventArgs : EventArgs
    {
        public DefineElementsEventArgs(object userData, bool isDesignMode, int progressPercent, bool isLastRecord, bool resetProjectState)
        {
            UserData = userData;
            IsDesignMode = isDesignMode;
            _ProgressPercent = progressPercent;
            IsLastRecord = isLastRecord;
            ResetProjectState = resetProjectState;
        }
        public object UserData { get; private set; }
        public bool IsDesignMode { get; private set; }
        public int _ProgressPercent;
        public int ProgressPercent { get { return _ProgressPercent; } set { _ProgressPercent = value; } }
        public bool IsLastRecord { get; set; }
        public bool ResetProjectState { get; set; }
    }

    public class AutoDefineNewPageEventArgs : EventArgs
    {
        public AutoDefineNewPageEventArgs(bool isDesignMode) { IsDesignMode = isDesignMode; }
        public bool IsDesignMode { get; private set; }
    }

    public class AutoDefineNewLineEventArgs : EventArgs
    {
        public AutoDefineNewLineEventArgs(bool isDesignMode) { IsDesignMode = isDesignMode; }
        public bool IsDesignMode { get; private set; }
    }

    public class AutoDefineDataItemEventArgs : EventArgs
    {
        public AutoDefineDataItemEventArgs(string parentName, string name) { ParentName = parentName; Name = name; }
        public string ParentName { get; private set; }
        public string Name { get; set; }
        public bool Suppress { get; set; }
    }

    public class AutoDefineElementEventArgs : EventArgs
    {
        public AutoDefineElementEventArgs(bool isDesignMode, string name, object value, int progressPercent)
        {
            IsDesignMode = isDesignMode;
            Name = name;
            Value = value;
            ProgressPercent = progressPercent;
        }
        public bool IsDesignMode { get; private set; }
        public string Name { get; set; }
        public object Value { get; set; }
        public int ProgressPercent { get; set; }
        public bool Suppress { get; set; }
    }

    public delegate void AutoDefineDataItemHandler(object sender, AutoDefineDataItemEventArgs e);
    public delegate void AutoDefineElementHandler(object sender, AutoDefineElementEventArgs e);
    public delegate void AutoDefineNewLineHandler(object sender, AutoDefineNewLineEventArgs e);
    public delegate void AutoDefineNewPageHandler(object sender, AutoDefineNewPageEventArgs e);
    public delegate void ChangeDCPropertiesCreateHandler(object sender, ChangeDCPropertiesCreateEventArgs e);
    public delegate void ChangeDCPropertiesDocHandler(object sender, ChangeDCPropertiesDocEventArgs e);
    public delegate void ChangeDCPropertiesPageHandler(object sender, ChangeDCPropertiesPageEventArgs e);
    public delegate void DefineFieldsHandler(object sender, DefineElementsEventArgs e);
    public delegate void DefinePrintOptionsHandler(object sender, EventArgs e);
    public delegate void DefineVariablesHandler(object sender, DefineElementsEventArgs e);
    public delegate void DrawObjectHandler(object sender, DrawObjectEventArgs e);
    public delegate void DrawPageHandler(object sender, DrawPageEventArgs e);
    public delegate void DrawProjectHandler(object sender, DrawProjectEventArgs e);
    public delegate void DrawTableFieldHandler(object sender, DrawTableFieldEventArgs e);
    public delegate void DrawTableLineHandler(object sender, DrawTableLineEventArgs e);
    public delegate void DrawUserObjectHandler(object sender, DrawUserObjectEventArgs e);
    public delegate void EditUserObjectHandler(object sender, EditUserObjectEventArgs e);
    public delegate void EnableMenuHandler(object sender, EnableMenuEventArgs e);
    public delegate void EvaluateFunctionHandler(object sender, EvaluateFunctionEventArgs e);
    public delegate void EvaluateHandler(object sender, EvaluateEventArgs e);
    public delegate void ExpressionErrorHandler(object sender, ExpressionErrorEventArgs e);
    public delegate void FailsFilterHandler(object sender, EventArgs e);
    public delegate void HostPrinterHandler(object sender, HostPrinterEventArgs e);
    public delegate void InfoMeterHandler(object sender, InfoMeterEventArgs e);
    public delegate void ModifyMenuHandler(object sender, ModifyMenuEventArgs e);
    public delegate void PrintJobInfoHandler(object sender, PrintJobInfoEventArgs e);
    public delegate void SaveFilenameHandler(object sender, SaveFilenameEventArgs e);
    public delegate void SelectMenuHandler(object sender, SelectMenuEventArgs e);
    public delegate void ShowHelpHandler(object sender, ShowHelpEventArgs e);
    public delegate void VariableHelpTextHandler(object sender, VariableHelpTextEventArgs e);
    public delegate void ViewerButtonClickedHandler(object sender, ViewerButtonClickedEventArgs e);
    public delegate void ViewerButtonStateHandler(object sender, ViewerButtonStateEventArgs e);
}
