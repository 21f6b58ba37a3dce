/*
 * Wraps a native report engine as a component that designs and prints reports, either from data
 * supplied by event handlers or from a bound DataSource. Every constructor takes a process-wide
 * lock, fills in defaults and opens the native job through Init, and Dispose releases both. The
 * Print and Design overloads funnel into one pair of methods that pick a simple event-driven path
 * or an auto path. The auto path unwraps BindingSource and List<T> sources and, for DataSets,
 * declares tables, relations and sort orders before printing rows level by level. Native
 * notifications return through one callback that dispatches by message number onto the public
 * events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using System.Windows.Forms;
using combit.ListLabel12;
using Microsoft.Win32;
using DataColumn = System.Data.DataColumn;
using DataRelation = System.Data.DataRelation;
using DataRow = System.Data.DataRow;
using DataRowView = System.Data.DataRowView;
using DataSet = System.Data.DataSet;
using DataTable = System.Data.DataTable;
using DataView = System.Data.DataView;
using DataViewManager = System.Data.DataViewManager;

namespace IxvoTia.combit.ListLabel12;

/// <summary>
/// These attributes make the component bindable in the forms designer through DataSource and
/// DataMember, with DefineFields as its default event. The two designer enumeration interfaces are
/// implemented explicitly further down, so the native designer can pull custom functions and
/// objects one at a time.
/// </summary>
[ToolboxItem(true)]
[ComplexBindingProperties("DataSource", "DataMember")]
[DesignTimeVisible(true)]
[DefaultBindingProperty("")]
[CLSCompliant(true)]
[DefaultProperty("DataSource")]
[DefaultEvent("DefineFields")]
public class ListLabel : Component, IDesignerFunctionEnumeration, IDesignerObjectEnumeration
{
    /// <summary>
    /// These category names serve both as the invariant category text and as the lookup keys in
    /// LlCategoryAttribute's German translation switch, so changing a text here means the matching
    /// case there changes with it.
    /// </summary>
    private const string CategoryConfigurations = "Configurations";
    private const string CategoryData = "Data";
    private const string CategoryDesigner = "Designer";
    private const string CategoryPreview = "Preview";
    private const string CategoryPrint = "Print";
    private const string CategoryPrintDesign = "Print & Design methods";
    private const string CategoryRepres = "Representation Codes";
    protected const int OBJ_BITMAP = 7;
    /// <summary>
    /// OBJ_ENHMETAFILE is also the default DialogMode in every constructor, in Init and in the
    /// DialogMode DefaultValue attribute, so all of these move together if it changes.
    /// </summary>
    protected const int OBJ_ENHMETAFILE = 13;
    /// <summary>
    /// This is the default ceiling for the RTF control version. Each constructor and Init assign it
    /// to m_MaxRTFVersion, and the MaxRTFVersion property reports the same 0x300 as its
    /// DefaultValue.
    /// </summary>
    private const int MaxRTFVersionDefault = 0x300;
    /// <summary>
    /// The low four bits of an LlProject value hold the base type (list, label or card), and the
    /// higher bits carry modifiers. Every base-type comparison in this class masks with this value
    /// before comparing.
    /// </summary>
    private const int ProjectTypeMask = 0x0F;
    /// <summary>
    /// This is the monitor behind GetLock and ReleaseLock. Because it is static, one object is
    /// shared by every instance in the process.
    /// </summary>
    private static readonly object JobSync = new();

    /// <summary>
    /// Init assigns a fresh ListLabelDictionary to this public field. The sort-order registration
    /// in PassDataStructure and DefineChildTables reads display names through its Fields part, so
    /// it has to be set before data structure is passed.
    /// </summary>
    [Browsable(false)]
    [Description("Allows localization of database elements in the Designer.")]
    [LlCategory("Data")]
    public ListLabelDictionary Dictionary;

    /// <summary>
    /// This flag is true only while AutoDesign's generic branch or AutoPrint runs. SimpleDesign and
    /// SimplePrint read it to call the OnAutoDefine routines instead of raising the public
    /// DefineVariables and DefineFields events, and both auto methods clear it in finally.
    /// </summary>
    private bool IsAutoDefineMode;
    /// <summary>
    /// These are the backing fields of the Auto* properties. They supply the title, file,
    /// destination, box type and dialog choices that the short Print and Design overloads use when
    /// a DataSource is set.
    /// </summary>
    private LlBoxType m_AutoBoxType;
    private string m_AutoDesignerFile;
    private LlPrintMode m_AutoDestination;
    private string m_AutoDialogTitle;
    private bool m_AutoFileAlsoNew;
    private LlAutoMasterMode m_AutoMasterMode;
    private LlProject m_AutoProjectType;
    private bool m_AutoShowPrintOptions;
    private bool m_AutoShowSelectFile;
    /// <summary>
    /// When this is true, DataSet, DataViewManager and List&lt;T&gt; sources take the advanced
    /// path, and DefineMasterRow declares the current row under its table name. When it is false,
    /// everything goes through the generic record enumeration.
    /// </summary>
    private bool m_bAdvancedDataBinding;
    /// <summary>
    /// This holds the delegate registered as the notification callback. It is assigned again each
    /// time a job is opened with callbacks on.
    /// </summary>
    protected LlCallbackHandler m_cb;
    private ChartFieldCollection m_ChartFields;
    /// <summary>
    /// This wraps the native job. Init creates it once, and the Language setter reuses it when it
    /// closes and reopens the job. A Handle of -1 is treated throughout as no open job.
    /// </summary>
    protected LlCore m_Core;
    private string m_DataMember;
    /// <summary>
    /// A null value sends every Design and Print overload down the simple, event-driven path, and
    /// any non-null value sends them down the auto path.
    /// </summary>
    private object m_DataSource;
    private LlDebug m_Debug;
    /// <summary>
    /// These are the live enumerators of the explicit Next implementations. A null value means the
    /// next call starts a new pass from the first item.
    /// </summary>
    private DesignerFunctionCollection.DesignerFunctionEnumerator m_DesignerFunctionEnumerator;
    private DesignerFunctionCollection m_DesignerFunctions;
    private DesignerObjectCollection.DesignerObjectEnumerator m_DesignerObjectEnumerator;
    private DesignerObjectCollection m_DesignerObjects;
    private LlDialog3DText m_Dialog3DText;
    private LlDialogBitmapButton m_DialogButtons;
    private LlDialogFrame m_DialogFrame;
    private LlDialogMode m_DialogMode;
    private bool m_EnableCallbacks;
    /// <summary>
    /// This holds the keys and string values that SetExportOptions sends to the export extension.
    /// The Export.Target entry is sent separately and first.
    /// </summary>
    private Hashtable m_ExportOptions;

    private FieldCollection m_Fields;

    private LlLanguage m_Language;
    /// <summary>
    /// This is the bound source and its enumerator, rebuilt by InitDataBinding at the start of each
    /// auto run. DefineMasterRow, DefineDetailRows and the define handlers all read Current from
    /// this one shared enumerator, so advancing it in any of them moves the record for all of them.
    /// </summary>
    private LlDataSource m_MasterSource;
    private LlDataSourceEnumerator m_MasterSourceEnumerator;
    /// <summary>
    /// This value is sent to the core just before each LlJobOpen, both in Init and in the Language
    /// setter.
    /// </summary>
    private int m_MaxRTFVersion;
    /// <summary>
    /// PassDataStructure and AdvancedAutoPrint resolve these from DataSource. A DataViewManager
    /// sets both fields, while a plain DataSet sets only m_oDataSet.
    /// </summary>
    private DataSet m_oDataSet;
    private DataViewManager m_oDataViewManager;
    /// <summary>
    /// This may be a PrintPreviewControl, PrintPreviewDialog, ListLabelDocument or
    /// ListLabelPreviewControl. The print paths test each type in turn and fill whichever matches
    /// when the destination is PreviewControl.
    /// </summary>
    private object m_PreviewControl;
    private string m_sLicensingInfo;
    private string m_sProjectPassword;
    private VariableCollection m_Variables;
    /// <summary>
    /// This holds the relation keys already followed in the current DefineData walk, and it is
    /// cleared when a walk starts at recursion level 0.
    /// </summary>
    private StringCollection m_VisitedRelations;
    /// <summary>
    /// This maps lowercase user object names to DrawUserObjectHandler delegates. GeneralLlCallback
    /// lowercases the native name and casts the stored value, so every entry must be that delegate
    /// type.
    /// </summary>
    internal Hashtable UserObjects;

    /// <summary>
    /// This maps lowercase user object names to EditUserObjectHandler delegates, looked up and cast
    /// the same way as UserObjects.
    /// </summary>
    internal Hashtable UserObjectsDialogs;

    /// <summary>
    /// This is set once this instance has entered JobSync and cleared by ReleaseLock. It is
    /// volatile, so a read on another thread, such as the finalizer, sees the latest write.
    /// </summary>
    private volatile bool holdsLock;
    /// <summary>
    /// The first Dispose sets this before any cleanup, so later calls skip the native teardown.
    /// </summary>
    private volatile bool disposed;

    /// <summary>
    /// This returns the handle of the application's active form, or IntPtr.Zero when none is
    /// active. Dialogs, the designer and the preview use it as their owner window.
    /// </summary>
    private static IntPtr GetActiveWindow() => Form.ActiveForm != null ? Form.ActiveForm.Handle : IntPtr.Zero;

    /// <summary>
    /// DefineRecord raises this through OnAutoDefineField for each item declared as a field, and it
    /// is also handed to Fields.AddFromDataRow. A handler may change Name and Value or set
    /// Suppress, and its ProgressPercent is carried on to the next item.
    /// </summary>
    [Description(
        "This event will be called when a field is declared to List & Label the databound mode. The parameters are supplied By Reference so that they could be modified.")]
    [LlCategory("Data")]
    public event AutoDefineElementHandler AutoDefineField;

    /// <summary>
    /// This is raised before each row is passed in the DataSet path, again after every page break
    /// for the same row, at the start of OnAutoDefineFields, and once with the design flag set
    /// before design or print.
    /// </summary>
    [Description(
        "Will be called when a new table line is about to begin in the databound mode. Useful to define additional fields that could even be virtual (not from the database).")]
    [LlCategory("Data")]
    public event AutoDefineNewLineHandler AutoDefineNewLine;

    /// <summary>
    /// In the auto paths this is raised before the first LlPrint and before every retry while
    /// LlPrint returns false. It is also raised at the start of each OnAutoDefineVariables call.
    /// </summary>
    [Description(
        "Will be called when a new page is about to begin in the databound mode. Useful to define additional variables that could even be virtual (not from the database).")]
    [LlCategory("Data")]
    public event AutoDefineNewPageHandler AutoDefineNewPage;

    /// <summary>
    /// PassDataStructure and DefineChildTables raise this for each table before registering it.
    /// Setting Suppress skips the table, its example data and its sort orders, and in
    /// DefineChildTables it also skips the relation and the walk below that table.
    /// </summary>
    [Description(
        "Will be called when a sort order is declared in the databound mode. Useful to suppress the table or give it an alternative name.")]
    [LlCategory("Data")]
    public event AutoDefineDataItemHandler AutoDefineTable;

    /// <summary>
    /// This is raised once for each relation with an empty table name and the relation name as the
    /// item. Setting Suppress skips only the LlDbAddTableRelation call.
    /// </summary>
    [LlCategory("Data")]
    [Description(
        "Will be called when a data relation is declared in the databound mode. Useful to suppress the relation or give it an alternative name.")]
    public event AutoDefineDataItemHandler AutoDefineTableRelation;

    /// <summary>
    /// This is raised twice per column, with " ASC" and then " DESC" appended to the column name.
    /// The handler's Name is what gets registered, while the display text is still built from the
    /// column name.
    /// </summary>
    [Description(
        "Will be called when a sort order is declared in the databound mode. Useful to suppress the sort order or give it an alternative name.")]
    [LlCategory("Data")]
    public event AutoDefineDataItemHandler AutoDefineTableSortOrder;

    /// <summary>
    /// DefineRecord raises this for each item declared as a variable, and it is handed to
    /// Variables.AddFromDataRow for row-based declarations. Suppress and renaming work the same as
    /// for AutoDefineField.
    /// </summary>
    [Description(
        "This event will be called when a variable is declared to List & Label the databound mode. The parameters are supplied By Reference so that they could be modified.")]
    [LlCategory("Data")]
    public event AutoDefineElementHandler AutoDefineVariable;

    /// <summary>
    /// The three ChangeDCProperties events each receive a copy of the native printer structure.
    /// GeneralLlCallback writes CallbackData back after the handler returns, so the changes reach
    /// the engine.
    /// </summary>
    [LlCategory("Print")]
    [Description("This event allows the host application to modify the printer DC.")]
    public event ChangeDCPropertiesCreateHandler ChangeDCPropertiesCreate;

    [Description("This event allows the host application to modify the printer DC.")]
    [LlCategory("Print")]
    public event ChangeDCPropertiesDocHandler ChangeDCPropertiesDoc;

    [LlCategory("Print")]
    [Description("This event allows the host application to modify the printer DC.")]
    public event ChangeDCPropertiesPageHandler ChangeDCPropertiesPage;

    /// <summary>
    /// SimpleDesign and SimplePrint raise this outside auto mode: once with the design flag set to
    /// declare names and, for list projects, once per record. A handler ends the loop through
    /// IsLastRecord and may request a new report part through ResetProjectState.
    /// </summary>
    [Description(
        "This event is called by the methods Print or Design for list typed projects. All fields should be defined here.")]
    [LlCategory("Print & Design methods")]
    public event DefineFieldsHandler DefineFields;

    /// <summary>
    /// This is raised after LlPrintWithBoxStart and after export options are set, and before the
    /// optional print options dialog, in both the simple and the advanced print path.
    /// </summary>
    [Description(
        "This event is called by the methods Print or Design for allowing any Options to be set after LlPrint[WithBox]Start.")]
    [LlCategory("Print & Design methods")]
    public event DefinePrintOptionsHandler DefinePrintOptions;

    /// <summary>
    /// This is raised once to declare names. It is then raised once per record for labels and
    /// cards, and for lists once at the start and again after each ResetProjectState.
    /// </summary>
    [LlCategory("Print & Design methods")]
    [Description("This event is called by the methods Print or Design. All variables should be defined here.")]
    public event DefineVariablesHandler DefineVariables;

    /// <summary>
    /// GeneralLlCallback returns 1 to the engine when the handler sets HideObject, and 0 otherwise.
    /// The structure is written back before the args are disposed.
    /// </summary>
    [Description(
        "This event can be used by the application to influence the output of a certain object. The application itself can draw into the object rectangle or hide the object. Important: No List & Label method resulting in output (e.g. LlPrint) may be called within the event. ")]
    [LlCategory("Print")]
    public event DrawObjectHandler DrawObject;

    /// <summary>
    /// The event args are disposed as soon as the handler returns, so a handler must not keep them
    /// or their drawing objects.
    /// </summary>
    [LlCategory("Print")]
    [Description("This event can be used by the application to provide additional drawings on a page.")]
    public event DrawPageHandler DrawPage;

    /// <summary>
    /// As with DrawPage, the args are disposed right after the handler, and the structure is not
    /// written back.
    /// </summary>
    [LlCategory("Print")]
    [Description(
        "This event can be used by the application to provide additional drawings on label- or card-projects. Important: No List & Label method resulting in output (e.g. LlPrint) may be called within the event.")]
    public event DrawProjectHandler DrawProject;

    /// <summary>
    /// The table field structure is copied in and not written back. The args are disposed once the
    /// handler returns.
    /// </summary>
    [LlCategory("Print")]
    [Description(
        "This event can be used to modify the colouring of table fields. It is triggered if TableColoring is set to COLORING_PROGRAM or COLORING_DONTCARE.")]
    public event DrawTableFieldHandler DrawTableField;

    /// <summary>
    /// The table line structure is copied in and not written back. The args are disposed once the
    /// handler returns.
    /// </summary>
    [LlCategory("Print")]
    [Description(
        "This event can be used to modify the colouring of table lines, e.g. colour every second line. It is triggered if the property TableColoring is set to COLORING_PROGRAM or COLORING_DONTCARE.")]
    public event DrawTableLineHandler DrawTableLine;

    /// <summary>
    /// This is used only when UserObjects has no entry for the lowercased object name. After
    /// drawing, the Graphics is flushed and the structure is written back.
    /// </summary>
    [LlCategory("Print")]
    [Description(
        "This event is called to provide drawing routines for an user object. Important: No List & Label method resulting in output (e.g. LlPrint) may be called within the event.")]
    public event DrawUserObjectHandler DrawUserObject;

    /// <summary>
    /// This is the fallback for user object dialogs whose lowercased name has no UserObjectsDialogs
    /// entry. The modified CallbackData is written back to native memory.
    /// </summary>
    [Description(
        "This event asks the program to provide an object specific dialog for an user object. This dialog should provide settings for the object parameters. It is only called for variables/fields declared as LL_DRAWING_USEROBJ_DLG. Important: No List & Label method resulting in output (e.g. LlPrint) may be called within the event.")]
    [Category("Designer")]
    public event EditUserObjectHandler EditUserObject;

    /// <summary>
    /// The handler receives the raw lParam and a new DesignerWindow, and the callback always
    /// answers 0.
    /// </summary>
    [LlCategory("Designer")]
    [Description(
        "This event can be used by the application to control which menu items and buttons are available in the designer. The event is called when List & Label changes a menu, i.e. more often than CmndModifyMenu.")]
    public event EnableMenuHandler EnableMenu;

    /// <summary>
    /// The handler's CallbackData is written back to lParam after the event, which is the only way
    /// a result travels back to the engine.
    /// </summary>
    [Description(
        "Asks the application for the interpretation of the contents of the function External$ in an expression.")]
    [LlCategory("Print")]
    public event EvaluateHandler Evaluate;

    /// <summary>
    /// The message reaches the handler as a string read from lParam as Unicode.
    /// </summary>
    [LlCategory("Print")]
    [Description("This event is called if an expression error was detected within a project.")]
    public event ExpressionErrorHandler ExpressionError;

    /// <summary>
    /// This is raised for callback message 1000 with an empty EventArgs.
    /// </summary>
    [LlCategory("Print")]
    [Description(
        "This event is called if the last record passed to List & Label was not printed because it did not match the filter condition.")]
    public event FailsFilterHandler FailsFilter;

    /// <summary>
    /// The printer structure is written back and the handler's ResultValue is returned to the
    /// engine.
    /// </summary>
    [LlCategory("Print")]
    [Description(
        "This event allows the application to provide one or two device contexts to use with the designer and for printing.")]
    public event HostPrinterHandler HostPrinter;

    /// <summary>
    /// The meter structure is copied in for the handler, and changes to it are not written back.
    /// </summary>
    [Description(
        "A message from List & Label that a possibly time consuming operation with the objects will be performed.")]
    [LlCategory("Designer")]
    public event InfoMeterHandler InfoMeter;

    /// <summary>
    /// Like EnableMenu, the handler gets the raw lParam and a new DesignerWindow, and 0 is
    /// returned.
    /// </summary>
    [Description(
        "This event can be used by the application to disable menu items and toolbar buttons. It is called whenever List & Label creates a menu.")]
    [LlCategory("Designer")]
    public event ModifyMenuHandler ModifyMenu;

    /// <summary>
    /// The job info structure is copied in read-only, so nothing is written back.
    /// </summary>
    [Description(
        "This event informs the application about the progress of the print job. For status codes, see JOB_STATUS_XXX constants in the Windows API documentation.")]
    [LlCategory("Print")]
    public event PrintJobInfoHandler PrintJobInfo;

    /// <summary>
    /// The saved file name is read from lParam as a Unicode string.
    /// </summary>
    [Description("This event is called by List & Label if a projetfile were stored in the designer.")]
    [LlCategory("Designer")]
    public event SaveFilenameHandler SaveFilename;

    /// <summary>
    /// lParam is passed as an int id, and the callback answers 1 when the handler sets IsProcessed,
    /// or 0 otherwise.
    /// </summary>
    [Description("This event is triggered, if a menu item or toolbar button was clicked in the designer.")]
    [LlCategory("Designer")]
    public event SelectMenuHandler SelectMenu;

    /// <summary>
    /// Help type and context come from the high and low words of lParam, and IsProcessed decides
    /// whether 1 or 0 is returned.
    /// </summary>
    [Description("This event can be used to provide an external help system.")]
    [LlCategory("Designer")]
    public event ShowHelpHandler ShowHelp;

    /// <summary>
    /// The handler's HelpText is copied into COM task memory, and that pointer is the callback's
    /// return value.
    /// </summary>
    [LlCategory("Designer")]
    [Description(
        "This event can be used by the application to provide description texts for a variable or field.")]
    public event VariableHelpTextHandler VariableHelpText;

    /// <summary>
    /// lParam is passed as an int id together with a new ViewerWindow, and IsProcessed gives 1 or
    /// 0.
    /// </summary>
    [LlCategory("Preview")]
    [Description("This event is called by List & Label if a button was clicked in the real-data-preview.")]
    public event ViewerButtonClickedHandler ViewerButtonClicked;

    /// <summary>
    /// Button id and current state come from the two words of lParam, and the handler's State is
    /// returned to the engine.
    /// </summary>
    [Description("This event is used to query the status of the toolbar buttons in the real data preview.")]
    [LlCategory("Preview")]
    public event ViewerButtonStateHandler ViewerButtonState;

    /// <summary>
    /// The default language is used, callbacks are enabled and no log file is set.
    /// </summary>
    public ListLabel()
    {
        // The job lock is taken before any native job is opened, so a timeout throws before
        // LlJobOpen runs. The same applies to every constructor below.
        GetLock();
        UserObjects = new Hashtable();
        UserObjectsDialogs = new Hashtable();
        m_sLicensingInfo = string.Empty;
        m_sProjectPassword = string.Empty;
        // Each constructor starts m_Language at Default. Init stores the requested language only
        // when no culture is given.
        m_Language = LlLanguage.Default;
        m_MaxRTFVersion = MaxRTFVersionDefault;
        m_bAdvancedDataBinding = true;
        m_DialogButtons = LlDialogBitmapButton.MapilBitmap2;
        // OBJ_ENHMETAFILE (13) is also one of the cases UpdateDlgboxMode recognizes by number.
        m_DialogMode = (LlDialogMode)OBJ_ENHMETAFILE;
        m_ExportOptions = new Hashtable();
        m_VisitedRelations = new StringCollection();
        m_DataMember = string.Empty;
        m_AutoDesignerFile = string.Empty;
        m_AutoDestination = LlPrintMode.Preview;
        m_AutoDialogTitle = string.Empty;
        m_AutoBoxType = LlBoxType.StandardAbort;
        m_AutoMasterMode = LlAutoMasterMode.AsFields;
        m_AutoProjectType = LlProject.List;
        m_AutoFileAlsoNew = true;
        m_AutoShowPrintOptions = true;
        m_AutoShowSelectFile = true;
        // Init opens the native job, so every field Init or its property setters read must already
        // be set above this call.
        InitOrReleaseLock(m_Language, null, true, null);
    }

    /// <summary>
    /// This sets the same defaults as the parameterless constructor and differs only in the
    /// language handed to Init, with callbacks on and no log file.
    /// </summary>
    public ListLabel(LlLanguage language)
    {
        GetLock();
        UserObjects = new Hashtable();
        UserObjectsDialogs = new Hashtable();
        m_sLicensingInfo = string.Empty;
        m_sProjectPassword = string.Empty;
        m_Language = LlLanguage.Default;
        m_MaxRTFVersion = MaxRTFVersionDefault;
        m_bAdvancedDataBinding = true;
        m_DialogButtons = LlDialogBitmapButton.MapilBitmap2;
        m_DialogMode = (LlDialogMode)OBJ_ENHMETAFILE;
        m_ExportOptions = new Hashtable();
        m_VisitedRelations = new StringCollection();
        m_DataMember = string.Empty;
        m_AutoDesignerFile = string.Empty;
        m_AutoDestination = LlPrintMode.Preview;
        m_AutoDialogTitle = string.Empty;
        m_AutoBoxType = LlBoxType.StandardAbort;
        m_AutoMasterMode = LlAutoMasterMode.AsFields;
        m_AutoProjectType = LlProject.List;
        m_AutoFileAlsoNew = true;
        m_AutoShowPrintOptions = true;
        m_AutoShowSelectFile = true;
        InitOrReleaseLock(language, null, true, null);
    }

    /// <summary>
    /// The job is opened by the culture's LCID, and m_Language keeps its Default value.
    /// </summary>
    public ListLabel(CultureInfo culture)
    {
        GetLock();
        UserObjects = new Hashtable();
        UserObjectsDialogs = new Hashtable();
        m_sLicensingInfo = string.Empty;
        m_sProjectPassword = string.Empty;
        m_Language = LlLanguage.Default;
        m_MaxRTFVersion = MaxRTFVersionDefault;
        m_bAdvancedDataBinding = true;
        m_DialogButtons = LlDialogBitmapButton.MapilBitmap2;
        m_DialogMode = (LlDialogMode)OBJ_ENHMETAFILE;
        m_ExportOptions = new Hashtable();
        m_VisitedRelations = new StringCollection();
        m_DataMember = string.Empty;
        m_AutoDesignerFile = string.Empty;
        m_AutoDestination = LlPrintMode.Preview;
        m_AutoDialogTitle = string.Empty;
        m_AutoBoxType = LlBoxType.StandardAbort;
        m_AutoMasterMode = LlAutoMasterMode.AsFields;
        m_AutoProjectType = LlProject.List;
        m_AutoFileAlsoNew = true;
        m_AutoShowPrintOptions = true;
        m_AutoShowSelectFile = true;
        InitOrReleaseLock(LlLanguage.Default, culture, true, null);
    }

    /// <summary>
    /// When enableCallbacks is false, Init skips the callback registration, so none of the
    /// callback-driven events is raised.
    /// </summary>
    public ListLabel(LlLanguage language, bool enableCallbacks)
    {
        GetLock();
        UserObjects = new Hashtable();
        UserObjectsDialogs = new Hashtable();
        m_sLicensingInfo = string.Empty;
        m_sProjectPassword = string.Empty;
        m_Language = LlLanguage.Default;
        m_MaxRTFVersion = MaxRTFVersionDefault;
        m_bAdvancedDataBinding = true;
        m_DialogButtons = LlDialogBitmapButton.MapilBitmap2;
        m_DialogMode = (LlDialogMode)OBJ_ENHMETAFILE;
        m_ExportOptions = new Hashtable();
        m_VisitedRelations = new StringCollection();
        m_DataMember = string.Empty;
        m_AutoDesignerFile = string.Empty;
        m_AutoDestination = LlPrintMode.Preview;
        m_AutoDialogTitle = string.Empty;
        m_AutoBoxType = LlBoxType.StandardAbort;
        m_AutoMasterMode = LlAutoMasterMode.AsFields;
        m_AutoProjectType = LlProject.List;
        m_AutoFileAlsoNew = true;
        m_AutoShowPrintOptions = true;
        m_AutoShowSelectFile = true;
        InitOrReleaseLock(language, null, enableCallbacks, null);
    }

    /// <summary>
    /// This opens by culture LCID, like the culture-only constructor, with callback registration
    /// controlled by enableCallbacks.
    /// </summary>
    public ListLabel(CultureInfo culture, bool enableCallbacks)
    {
        GetLock();
        UserObjects = new Hashtable();
        UserObjectsDialogs = new Hashtable();
        m_sLicensingInfo = string.Empty;
        m_sProjectPassword = string.Empty;
        m_Language = LlLanguage.Default;
        m_MaxRTFVersion = MaxRTFVersionDefault;
        m_bAdvancedDataBinding = true;
        m_DialogButtons = LlDialogBitmapButton.MapilBitmap2;
        m_DialogMode = (LlDialogMode)OBJ_ENHMETAFILE;
        m_ExportOptions = new Hashtable();
        m_VisitedRelations = new StringCollection();
        m_DataMember = string.Empty;
        m_AutoDesignerFile = string.Empty;
        m_AutoDestination = LlPrintMode.Preview;
        m_AutoDialogTitle = string.Empty;
        m_AutoBoxType = LlBoxType.StandardAbort;
        m_AutoMasterMode = LlAutoMasterMode.AsFields;
        m_AutoProjectType = LlProject.List;
        m_AutoFileAlsoNew = true;
        m_AutoShowPrintOptions = true;
        m_AutoShowSelectFile = true;
        InitOrReleaseLock(LlLanguage.Default, culture, enableCallbacks, null);
    }

    /// <summary>
    /// A non-null debugLogFilePath makes Init set the log path and turn on file logging before the
    /// job opens.
    /// </summary>
    public ListLabel(LlLanguage language, bool enableCallbacks, string debugLogFilePath)
    {
        GetLock();
        UserObjects = new Hashtable();
        UserObjectsDialogs = new Hashtable();
        m_sLicensingInfo = string.Empty;
        m_sProjectPassword = string.Empty;
        m_Language = LlLanguage.Default;
        m_MaxRTFVersion = MaxRTFVersionDefault;
        m_bAdvancedDataBinding = true;
        m_DialogButtons = LlDialogBitmapButton.MapilBitmap2;
        m_DialogMode = (LlDialogMode)OBJ_ENHMETAFILE;
        m_ExportOptions = new Hashtable();
        m_VisitedRelations = new StringCollection();
        m_DataMember = string.Empty;
        m_AutoDesignerFile = string.Empty;
        m_AutoDestination = LlPrintMode.Preview;
        m_AutoDialogTitle = string.Empty;
        m_AutoBoxType = LlBoxType.StandardAbort;
        m_AutoMasterMode = LlAutoMasterMode.AsFields;
        m_AutoProjectType = LlProject.List;
        m_AutoFileAlsoNew = true;
        m_AutoShowPrintOptions = true;
        m_AutoShowSelectFile = true;
        InitOrReleaseLock(language, null, enableCallbacks, debugLogFilePath);
    }

    /// <summary>
    /// This combines culture-based opening with the optional log file, and m_Language stays
    /// Default.
    /// </summary>
    public ListLabel(CultureInfo culture, bool enableCallbacks, string debugLogFilePath)
    {
        GetLock();
        UserObjects = new Hashtable();
        UserObjectsDialogs = new Hashtable();
        m_sLicensingInfo = string.Empty;
        m_sProjectPassword = string.Empty;
        m_Language = LlLanguage.Default;
        m_MaxRTFVersion = MaxRTFVersionDefault;
        m_bAdvancedDataBinding = true;
        m_DialogButtons = LlDialogBitmapButton.MapilBitmap2;
        m_DialogMode = (LlDialogMode)OBJ_ENHMETAFILE;
        m_ExportOptions = new Hashtable();
        m_VisitedRelations = new StringCollection();
        m_DataMember = string.Empty;
        m_AutoDesignerFile = string.Empty;
        m_AutoDestination = LlPrintMode.Preview;
        m_AutoDialogTitle = string.Empty;
        m_AutoBoxType = LlBoxType.StandardAbort;
        m_AutoMasterMode = LlAutoMasterMode.AsFields;
        m_AutoProjectType = LlProject.List;
        m_AutoFileAlsoNew = true;
        m_AutoShowPrintOptions = true;
        m_AutoShowSelectFile = true;
        InitOrReleaseLock(LlLanguage.Default, culture, enableCallbacks, debugLogFilePath);
    }

    /// <summary>
    /// Acquires the process-wide job lock for this instance. It always returns true and throws
    /// TimeoutException if the lock is not free within two minutes.
    /// </summary>
    private bool GetLock()
    {
        // A second call on the instance that already holds the lock returns at once. Monitor would
        // allow re-entry anyway, but this keeps one Exit matched to one Enter.
        if (holdsLock)
            return true;

        // The lock is one static monitor shared by every instance, so only one ListLabel job can
        // be open per process at a time. A second constructor call on another thread waits up to
        // two minutes and then throws. The lock is taken in every constructor and kept until
        // Dispose, so each instance holds it for its whole lifetime.
        if (!Monitor.TryEnter(JobSync, TimeSpan.FromMinutes(2)))
            throw new TimeoutException("PrintJob konnte nicht geöffnet werden, da ein anderer Thread noch druckt!");
        holdsLock = true;
        return true;
    }

    /// <summary>
    /// Releases the process-wide job lock. Monitor.Exit only succeeds on the thread that entered,
    /// so Dispose must run on the thread that created the instance. Any exception from Pulse or
    /// Exit is swallowed, and holdsLock is cleared either way.
    /// </summary>
    private void ReleaseLock()
    {
        if (JobSync != null)
        {
            try
            {
                // Pulse runs before Exit because Pulse is only legal while the monitor is owned.
                Monitor.Pulse(JobSync);
            }
            catch
            {
            }

            try
            {
                Monitor.Exit(JobSync);
            }
            catch
            {
            }

            // holdsLock is cleared even if Exit threw, so a later Dispose does not try to release
            // again.
            holdsLock = false;
        }
    }

    /// <summary>
    /// Init for the constructors. A constructor that throws leaves no object whose Dispose could
    /// release the job lock, so a failed Init releases it here.
    /// </summary>
    private void InitOrReleaseLock(LlLanguage language, CultureInfo culture, bool enableCallbacks, string debugLogFilePath)
    {
        try
        {
            Init(language, culture, enableCallbacks, debugLogFilePath);
        }
        catch
        {
            if (holdsLock) ReleaseLock();
            throw;
        }
    }

    /// <summary>
    /// Designs a list project against a DataSet. The data structure must be passed before the
    /// designer opens so tables and fields are available there. The designer is always opened as a
    /// list project.
    /// </summary>
    protected virtual void AdvancedAutoDesign(string designerTitle, LlProject projectType, string projectFile,
        bool showFileSelect)
    {
        if (IsRunningInWebApp())
            throw new LL_NoWebDesigner_Exception(
                "The Designer is not available in web applications. Make sure to deploy predefined projects or a Winforms application for design.");
        // PassDataStructure clears and re-registers every table, relation and sort order, and it
        // declares example data from first rows, all before the file dialog and the designer open.
        PassDataStructure();
        var file = projectFile;
        // The dialog can replace the file through the ref argument, and the designer then opens
        // whatever was chosen.
        if (showFileSelect)
        {
            Core.LlSelectFileDlgTitleEx(GetActiveWindow(), designerTitle, projectType,
                ref file);
        }

        // Both events run once with the design flag set, so handlers can add virtual variables and
        // fields that the designer should list.
        OnAutoDefineNewPage(new AutoDefineNewPageEventArgs(true));
        OnAutoDefineNewLine(new AutoDefineNewLineEventArgs(true));
        // projectType is used only for the file dialog above.
        Core.LlDefineLayout(GetActiveWindow(), designerTitle, LlProject.List, file);
    }

    /// <summary>
    /// Prints a DataSet-bound list. In AsVariables mode each master row is printed as its own
    /// report part with the detail tables below it; otherwise one pass prints the root tables.
    /// </summary>
    protected virtual void AdvancedAutoPrint(string projectFile, bool showFileSelect, LlPrintMode printMode,
        LlBoxType boxType, IntPtr windowHandle, string dialogTitle, bool showPrintOptions, string tempPath)
    {
        string printBoxInfo;
        int currentTable;
        // showDialog starts true only for Preview. The options dialog may change it, and at the
        // end it decides whether the preview window is shown and its files deleted.
        var showDialog = printMode == LlPrintMode.Preview;
        var masterCount = 0;
        // A non-null tempPath is applied right away, and it is applied again later for preview
        // destinations.
        if (tempPath != null)
            Core.LlPreviewSetTempPath(tempPath);
        // The dataset is resolved here and again in PassDataStructure. A DataViewManager also
        // supplies the row filters used for every view.
        if (DataSource is DataViewManager)
        {
            var dataViewManager = DataSource as DataViewManager;
            m_oDataSet = dataViewManager.DataSet;
            m_oDataViewManager = dataViewManager;
        }
        else if (DataSource is DataSet)
        {
            m_oDataSet = DataSource as DataSet;
        }

        if (printMode == LlPrintMode.PreviewControl)
        {
            // The previous preview document is released before a new print fills the control.
            var control = PreviewControl as PrintPreviewControl;
            if (control != null)
            {
                if (control.Document is not null)
                    control.Document.Dispose();
            }
            else
            {
                var isControl = PreviewControl as ListLabelPreviewControl;
                if (isControl != null)
                    isControl.FileName = string.Empty;
            }
        }

        var projectFileName = projectFile;
        // AsVariables turns each master row of the DataMember table into its own report part with
        // its own variables.
        var isMASTER = AutoMasterMode == LlAutoMasterMode.AsVariables;
        var projectDetailCount = 0;
        DataTable masterTable = null;
        DataRowView masterRow = null;
        IEnumerator masterEnumerator = null;
        // Without a DataMember no master enumeration is built, so AsVariables mode throws further
        // down.
        if (!string.IsNullOrEmpty(DataMember))
        {
            masterTable = m_oDataSet.Tables[DataMember];
            // The enumerator and masterCount come from the same kind of source: the table's
            // default view and its Rows.Count, or the DataViewManager's filtered view and its
            // Count.
            if (m_oDataViewManager == null)
            {
                masterEnumerator = masterTable.DefaultView.GetEnumerator();
                masterCount = masterTable.Rows.Count;
            }
            else
            {
                var dataView = m_oDataViewManager.CreateDataView(masterTable);
                masterEnumerator = dataView.GetEnumerator();
                masterCount = dataView.Count;
            }
        }


        if (showFileSelect && !IsRunningInWebApp())
            Core.LlSelectFileDlgTitleEx(GetActiveWindow(), dialogTitle, LlProject.List,
                ref projectFileName);
        // FileNamePendingPrint is set after the file dialog so it holds the file the user actually
        // chose.
        Core.FileNamePendingPrint = projectFileName;
        PassDataStructure();
        OnAutoDefineNewPage(new AutoDefineNewPageEventArgs(true));
        OnAutoDefineNewLine(new AutoDefineNewLineEventArgs(true));

        if (IsRunningInWebApp())
        {
            if (projectFile == string.Empty)
                throw new LL_CfgNotFound_Exception(
                    "Make sure to set the AutoDesignerFile property to the project of your choice!");
            boxType = LlBoxType.None;
        }

        // This starts the native print job as a list project with the chosen destination and box.
        // Every print option read or written after this call belongs to that job.
        Core.LlPrintWithBoxStart(LlProject.List, projectFileName, printMode, boxType, GetActiveWindow(),
            dialogTitle);
        if (IsRunningInWebApp() && ExportOptions.Count == 0 && DefinePrintOptions == null)
            throw new
                LL_NoDestination_Exception("No destination error - make sure to add \"Export.File\", \"Export.Target\" and \"Export.Path\" to the ExportOptions enumeration!");
        // Export parameters are sent only for Export mode. A DefinePrintOptions handler runs after
        // them and can still change them.
        if (printMode == LlPrintMode.Export)
            SetExportOptions();
        OnDefinePrintOptions(EventArgs.Empty);
        if (showPrintOptions && !IsRunningInWebApp())
        {
            // The options dialog only offers copies the printer itself supports. The page counter
            // is reset to 1 afterwards.
            Core.LlPrintSetOption(LlPrintOption.PrintDlgOnlyPrinterCopies, 1);
            Core.LlPrintOptionsDialog(GetActiveWindow(), dialogTitle);
            Core.LlPrintSetOption(LlPrintOption.Page, 1);
            // The destination chosen in the dialog decides showDialog, except for PreviewControl
            // output, which keeps its starting value.
            if (printMode != LlPrintMode.PreviewControl)
                showDialog = Core.LlPrintGetOption(LlPrintOption.PrintDlgDest) == 2;
        }

        var printerName = string.Empty;
        var printerPort = string.Empty;
        // The printer name is read after the options dialog, so it reflects the printer the user
        // chose.
        Core.LlPrintGetPrinterInfo(ref printerName, ref printerPort);
        // The progress box shows the dialog title, or the printer name when no title is given.
        if (dialogTitle == null || dialogTitle.Length <= 0)
            printBoxInfo = printerName;
        else
            printBoxInfo = dialogTitle;
        // Preview output, whether to a window or a control, gets the temp path again before any
        // page is produced.
        if (showDialog || printMode == LlPrintMode.PreviewControl)
            Core.LlPreviewSetTempPath(tempPath);
        if (isMASTER)
        {
            if (masterEnumerator == null)
                throw new LL_NoData_Exception(
                    "Please choose a data member when setting AutoMasterMode to AsVariables.");

            // Reset is needed because PassDataStructure and the dialogs may already have moved the
            // enumerator.
            masterEnumerator.Reset();

            if (!masterEnumerator.MoveNext())
                throw new LL_NoData_Exception("Database contains no data or is not accessible.");
            // The first master row is declared at level 0, which in AsVariables mode makes its
            // columns variables, before the first page starts.
            masterRow = (DataRowView)masterEnumerator.Current;
            DefineData(masterRow.Row, 0);
        }

        // Detail rows start at level 1 when a master row is in use, so they become fields and
        // never overwrite the master variables.
        var detailLoops = isMASTER ? 1 : 0;
        // The page event runs once before the first LlPrint and once more before each retry.
        OnAutoDefineNewPage(new AutoDefineNewPageEventArgs(false));
        try
        {
            while (!Core.LlPrint()) OnAutoDefineNewPage(new AutoDefineNewPageEventArgs(false));
        }
        catch (LL_CannotCreateTempFile_Exception)
        {
            throw new
                LL_CannotCreateTempFile_Exception(
                    "No sufficient rights to create a file. When printing to export, make sure you have assigned sufficient rights to Export.Path and Export.File");
        }

        // One pass of this loop prints every root table for the current master row. Without a
        // master row it runs once and breaks, and in every case it stops once the page limit from
        // the options dialog is passed.
        while (Core.LlPrintGetOption(LlPrintOption.Page) <= Core.LlPrintGetOption(LlPrintOption.LastPage))
        {
            // This counts tables within the current master row for the progress share. It is
            // incremented before PrintDataView runs, so the first table passes 1.
            currentTable = 0;
            DataTable table;
            DataView view;
            string sortOrder;
            // The do-loop advances table by table while PrintDataView reports -996 (another table
            // follows).
            if (Core.LlPrintDbGetRootTableCount() != 0)
                do
                {
                    // The table is looked up by the name the engine reports as current, and -55
                    // goes to the error check if the dataset has no such table.
                    table = m_oDataSet.Tables[Core.LlPrintDbGetCurrentTable()];
                    if (table == null)
                        LLException.CheckReturn(-55);
                    // With a master row, a table reached through a relation shows only that master
                    // row's children, filtered like the DataViewManager view.
                    if (isMASTER && Core.LlPrintDbGetCurrentTableRelation() != string.Empty)
                    {
                        view = masterRow.CreateChildView(
                            m_oDataSet.Relations[Core.LlPrintDbGetCurrentTableRelation()]);
                        if (view == null)
                            LLException.CheckReturn(-55);
                        if (m_oDataViewManager != null)
                            view.RowFilter = m_oDataViewManager.DataViewSettings[view.Table.TableName].RowFilter;
                    }
                    else
                    {
                        if (m_oDataViewManager == null)
                            view = table.DefaultView;
                        else
                            view = m_oDataViewManager.CreateDataView(table);
                    }

                    // An empty or null sort order leaves the view's existing sort untouched.
                    sortOrder = Core.LlPrintDbGetCurrentTableSortOrder();
                    if (sortOrder != null && sortOrder.Length != 0)
                        view.Sort = sortOrder;
                    currentTable++;
                } while (PrintDataView(view, detailLoops, currentTable, printBoxInfo) == -996);
            if (!isMASTER)
                //no master table selected
                break;
            projectDetailCount++;
            // projectDetailCount also caps the loop at the number of master rows counted at the
            // start.
            if (!masterEnumerator.MoveNext() || projectDetailCount > masterCount)
                break;
            masterRow = (DataRowView)masterEnumerator.Current;
            // For example, after 3 of 12 master rows the box shows 25%.
            var percentage = Convert.ToInt32((double)projectDetailCount / masterCount * 100.0);
            Core.LlPrintSetBoxText(printBoxInfo, percentage);
            // Each master row starts a fresh report part with its own header and page state.
            Core.LlPrintResetProjectState();
            DefineData(masterRow.Row, 0);
            OnAutoDefineNewPage(new AutoDefineNewPageEventArgs(false));
            while (!Core.LlPrint()) OnAutoDefineNewPage(new AutoDefineNewPageEventArgs(false));
        }

        // The job is closed before the preview window or the preview control reads the output.
        Core.LlPrintEnd(0);
        if (showDialog)
        {
            // The preview file is displayed with the active form as owner, and the files are
            // deleted afterwards.
            Core.LlPreviewDisplay(projectFileName, tempPath, GetActiveWindow());
            Core.LlPreviewDeleteFiles(projectFileName, tempPath);
        }

        if (printMode == LlPrintMode.PreviewControl)
        {
            // The preview file has the project's name with the ".ll" extension, placed in tempPath
            // when one is given.
            var result = Path.ChangeExtension(projectFileName, ".ll");
            if (tempPath != string.Empty)
            {
                var fileName = Path.GetFileName(result);
                result = Path.Combine(tempPath, fileName);
            }

            // Each known preview type is tested on its own. The two WinForms types get a new
            // ListLabelDocument wrapping the file, a ListLabelDocument gets the file directly, and
            // the preview control gets the path.
            if (PreviewControl != null)
            {
                var document = PreviewControl as PrintPreviewControl;
                if (document != null)
                    document.Document = new ListLabelDocument(new PreviewFile(result, true));
                var dialog = PreviewControl as PrintPreviewDialog;
                if (dialog != null)
                    dialog.Document = new ListLabelDocument(new PreviewFile(result, true));
                var labelDocument = PreviewControl as ListLabelDocument;
                if (labelDocument != null)
                    labelDocument.PreviewFile = new PreviewFile(result, true);
                var labelPreviewControl = PreviewControl as ListLabelPreviewControl;
                if (labelPreviewControl != null)
                    labelPreviewControl.FileName = result;
            }
        }
    }

    /// <summary>
    /// Declares a field or variable by name with a placeholder value of the matching kind: the
    /// current time for dates, false, 0, or an empty string. This lets the designer see the type
    /// without real data.
    /// </summary>
    public void DefineSchemaElement(string name, Type dataType, bool asFields)
    {
        object val;
        if (dataType == typeof(DateTime))
            val = DateTime.Now;
        else if (dataType == typeof(bool))
            val = false;
        else if (dataType == typeof(short) || dataType == typeof(int) || dataType == typeof(long) ||
                 dataType == typeof(float) ||
                 dataType == typeof(double) || dataType == typeof(decimal))
            val = 0;
        else
            val = string.Empty;
        if (asFields)
            Fields.Add(name, val);
        else
            Variables.Add(name, val);
    }

    /// <summary>
    /// Chooses the design path: a DataSet or DataViewManager with a master mode uses the advanced
    /// path, a List&lt;T&gt; is converted to a DataSet first, and everything else uses the generic
    /// record enumeration.
    /// </summary>
    protected virtual void AutoDesign(string designerTitle, LlProject projectType, string projectFile,
        bool showFileSelect)
    {
        // Both collections are cleared first, so declarations left from an earlier run do not show
        // in the designer.
        Fields.Clear();
        Variables.Clear();
        object originalObject = null;
        string originalDataMember = null;
        try
        {
            // A BindingSource is unwrapped to its own source and member for the run. Both are
            // restored in finally. Only the exact BindingSource type is matched, not subclasses.
            if (DataSource.GetType().Equals(typeof(BindingSource)))
            {
                originalObject = DataSource;
                originalDataMember = DataMember;
                DataMember = (DataSource as BindingSource).DataMember;
                DataSource = (DataSource as BindingSource).DataSource;
            }
        
            // The advanced path needs all four conditions: advanced binding on, a DataSet or
            // DataViewManager, a list-type project and a master mode other than None.
            if (AdvancedDataBinding && (DataSource is DataSet || DataSource is DataViewManager) && VerifyProjectType(
                projectType, LlProject.List) &&
                AutoMasterMode != LlAutoMasterMode.None)
            {
                AdvancedAutoDesign(designerTitle, projectType, projectFile, showFileSelect);
                // A null table name clears the tables from the core again after the run.
                Core.LlDbAddTable(null);
            }
            else if (AdvancedDataBinding && DataSource.GetType().IsGenericType &&
                     DataSource.GetType().GetGenericTypeDefinition().Equals(typeof(List<>)))
            {
                // The list is converted to a DataSet using the element type from the generic
                // argument and the current DataMember. It is then designed through the DataSet
                // path.
                var helper = new GenericListHelper();
                var dummy = DataSource;
                var ds = helper.ReturnDatasetFromEnumInterface(DataSource as IEnumerable, DataSource.GetType().GetGenericArguments()[0], DataMember);
                DataSource = ds;
                try
                {
                    AdvancedAutoDesign(designerTitle, projectType, projectFile, showFileSelect);
                    Core.LlDbAddTable(null);
                }
                finally
                {
                    // The caller's list is put back in place of the temporary DataSet, also when
                    // design throws.
                    DataSource = dummy;
                }
            }
            else
            {
                // In the generic path, auto-define mode sends SimpleDesign's define calls to the
                // OnAutoDefine routines, and InitDataBinding(true) does not throw on empty data.
                IsAutoDefineMode = true;
                InitDataBinding(true);
                SimpleDesign(null, GetActiveWindow(), designerTitle, projectType, projectFile,
                    showFileSelect);
            }
        }
        finally
        {
            if (originalDataMember != null && originalObject != null)
            {
                DataSource = originalObject;
                DataMember = originalDataMember;
            }

            IsAutoDefineMode = false;
        }
    }

    /// <summary>
    /// Same dispatch as AutoDesign, for printing. Auto-define mode stays on for the whole run and
    /// is cleared in finally.
    /// </summary>
    protected virtual void AutoPrint(LlProject projectType, string projectFile, bool showFileSelect,
        LlPrintMode printMode, LlBoxType boxType, IntPtr windowHandle, string dialogTitle, bool showPrintOptions,
        string tempPath)
    {
        object originalObject = null;
        string originalDataMember = null;
        try
        {
            // The flag is set before any branch is chosen, so both advanced and generic printing
            // see auto mode.
            IsAutoDefineMode = true;

            var originalProjectType = projectType;

            if (DataSource.GetType().Equals(typeof(BindingSource)))
            {
                originalObject = DataSource;
                originalDataMember = DataMember;
                DataMember = (DataSource as BindingSource).DataMember;
                DataSource = (DataSource as BindingSource).DataSource;
            }
        
            if (AdvancedDataBinding && (DataSource is DataSet || DataSource is DataViewManager) && VerifyProjectType(
                projectType, LlProject.List) &&
                AutoMasterMode != LlAutoMasterMode.None)
            {
                AdvancedAutoPrint(projectFile, showFileSelect, printMode, boxType,
                    windowHandle, dialogTitle, showPrintOptions, tempPath);
                Core.LlDbAddTable(null);
            }
            else if (AdvancedDataBinding && DataSource.GetType().IsGenericType &&
                     DataSource.GetType().GetGenericTypeDefinition().Equals(typeof(List<>)))
            {
                // This uses the same List<T> conversion as AutoDesign. The temporary DataSet
                // serves one print, and then the caller's list is assigned back.
                var helper = new GenericListHelper();
                var dummy = DataSource;
                var ds = helper.ReturnDatasetFromEnumInterface(DataSource as IEnumerable, DataSource.GetType().GetGenericArguments()[0], DataMember);
                DataSource = ds;
                AdvancedAutoPrint(projectFile, showFileSelect, printMode, boxType,
                    windowHandle, dialogTitle, showPrintOptions, tempPath);
                Core.LlDbAddTable(null);
                DataSource = dummy;
            }
            else
            {
                // InitDataBinding(false) throws LL_NoData_Exception when the source has no
                // records, before any print job is started.
                InitDataBinding(false);
                // The window handle is passed on, while the dialog title is passed as null.
                SimplePrint(null, originalProjectType, projectFile, showFileSelect, printMode,
                    boxType, windowHandle, null, showPrintOptions, tempPath);
            }
        }
        finally
        {
            if (originalDataMember != null && originalObject != null)
            {
                DataSource = originalObject;
                DataMember = originalDataMember;
            }

            IsAutoDefineMode = false;
        }
    }

    IDesignerFunctionEnumeration IDesignerFunctionEnumeration.Clone()
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Hands out one designer function per call and ends with count 0. The enumerator is then
    /// cleared so the next enumeration starts from the beginning. Reset, Skip and Clone are not
    /// supported.
    /// </summary>
    void IDesignerFunctionEnumeration.Next(int size, out object functions, out int count)
    {
        if (m_DesignerFunctionEnumerator == null)
            m_DesignerFunctionEnumerator = DesignerFunctions.GetEnumerator();
        // At most one item is handed out per call, whatever size is requested.
        if (m_DesignerFunctionEnumerator.MoveNext())
        {
            functions = m_DesignerFunctionEnumerator.Current;
            count = 1;
        }
        else
        {
            functions = null;
            count = 0;
            m_DesignerFunctionEnumerator = null;
        }
    }

    void IDesignerFunctionEnumeration.Reset()
    {
        throw new NotSupportedException();
    }

    void IDesignerFunctionEnumeration.Skip(int value)
    {
        throw new NotSupportedException();
    }

    IDesignerObjectEnumeration IDesignerObjectEnumeration.Clone()
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Same one-at-a-time enumeration as designer functions, over DesignerObjects.
    /// </summary>
    void IDesignerObjectEnumeration.Next(int size, out object functions, out int count)
    {
        if (m_DesignerObjectEnumerator == null)
            m_DesignerObjectEnumerator = DesignerObjects.GetEnumerator();
        if (m_DesignerObjectEnumerator.MoveNext())
        {
            functions = m_DesignerObjectEnumerator.Current;
            count = 1;
        }
        else
        {
            functions = null;
            count = 0;
            m_DesignerObjectEnumerator = null;
        }
    }

    void IDesignerObjectEnumeration.Reset()
    {
        throw new NotSupportedException();
    }

    void IDesignerObjectEnumeration.Skip(int value)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Converts to an OLE-style serial date: whole days since 1899-12-30 plus the time of day as a
    /// fraction. For example, 1900-01-01 12:00 gives 2 + 43200/86400 = 2.5.
    /// </summary>
    protected double DateToJulian(DateTime myDate)
    {
        // Splitting at midnight keeps the whole days exact and the time of day as a separate
        // fraction. For example, 1899-12-29 12:00 gives -1 + 0.5 = -0.5.
        var dt2 = new DateTime(1899, 12, 30, 0, 0, 0);
        var i2 = new DateTime(myDate.Year, myDate.Month, myDate.Day, 0, 0, 0);
        var ts1 = i2 - dt2;
        var ts2 = myDate - i2;
        return ts1.TotalDays + ts2.TotalSeconds / 86400.0;
    }

    /// <summary>
    /// Declares bound variables and fields once outside a print loop. It does nothing at design
    /// time or without a DataMember and DataSource.
    /// </summary>
    protected virtual void DefineBoundData()
    {
        if (!DesignMode && DataMember != null && DataMember.Length > 0 && m_DataSource != null)
        {
            int progressPercent = 0, userData = 0;
            var lastRecord = false;
            // DesignMode is false inside this branch, so an empty source throws here.
            InitDataBinding(DesignMode);

            ChartFields.Clear();
            Variables.Clear();
            // Both define calls pass the design flag as true, so neither OnAutoDefineFields nor
            // OnAutoDefineVariables advances the shared enumerator.
            var eventArgs = new DefineElementsEventArgs(userData, true, progressPercent, lastRecord, false);
            OnAutoDefineVariables(eventArgs);

            Fields.Clear();
            eventArgs = new DefineElementsEventArgs(userData, true, progressPercent, lastRecord, false);
            OnAutoDefineFields(eventArgs);
        }
    }

    /// <summary>
    /// Walks child relations depth-first and declares each child table once, together with its sort
    /// orders and the relation to its parent. The list holds the names already declared, which
    /// stops cycles and repeated tables.
    /// </summary>
    protected virtual void DefineChildTables(DataTable dt, ArrayList list)
    {
        var eRelation = dt.ChildRelations.GetEnumerator();
        try
        {
            while (eRelation.MoveNext())
            {
                var parentTable = (DataRelation)eRelation.Current;
                // Relations whose name starts with "_r_" are skipped here and in DefineData. The
                // list check means a table reachable through two relations is declared, with its
                // relation and subtree, only the first time.
                if (!parentTable.RelationName.StartsWith("_r_") && !list.Contains(parentTable.ChildTable.TableName))
                {
                    list.Add(parentTable.ChildTable.TableName);
                    // The table event gets the child table's name as both the table and the item
                    // name.
                    var eventArgs = new AutoDefineDataItemEventArgs(parentTable.ChildTable.TableName,
                        parentTable.ChildTable.TableName);
                    OnAutoDefineTable(eventArgs);
                    if (!eventArgs.Suppress)
                    {
                        Core.LlDbAddTable(parentTable.ChildTable.TableName);
                        if (m_oDataViewManager == null)
                        {
                            // The first row supplies example values. An empty table falls back to
                            // a new blank row, so the field names still appear in the designer.
                            if (parentTable.ChildTable.DefaultView.Count != 0)
                                DefineData(parentTable.ChildTable.DefaultView[0].Row, 1);
                            else
                                DefineData(GetSchemaRow(parentTable.ChildTable), 1);
                        }
                        else
                        {
                            var dataTable = parentTable.ChildTable;
                            var dataView2 = m_oDataViewManager.CreateDataView(dataTable);
                            if (dataView2.Count != 0)
                                DefineData(dataView2[0].Row, 1);
                            else
                                DefineData(GetSchemaRow(dataView2.Table), 1);
                        }

                        // Each column offers an ascending and a descending sort order, shown with
                        // " [+]" and " [-]" after the display name.
                        foreach (DataColumn childTableColumn in parentTable.ChildTable.Columns)
                        {
                            var eventArgs2 = new AutoDefineDataItemEventArgs(parentTable.ChildTable.TableName,
                                childTableColumn.ColumnName + " ASC");
                            OnAutoDefineTableSortOrder(eventArgs2);
                            if (!eventArgs2.Suppress)
                                Core.LlDbAddTableSortOrder(parentTable.ChildTable.TableName, eventArgs2.Name,
                                    Dictionary.Fields.GetItemDisplayName(childTableColumn.ColumnName, true) + " [+]");
                            var eventArgs3 = new AutoDefineDataItemEventArgs(parentTable.ChildTable.TableName,
                                childTableColumn.ColumnName + " DESC");
                            OnAutoDefineTableSortOrder(eventArgs3);
                            if (!eventArgs3.Suppress)
                                Core.LlDbAddTableSortOrder(parentTable.ChildTable.TableName, eventArgs3.Name,
                                    Dictionary.Fields.GetItemDisplayName(childTableColumn.ColumnName, true) + " [-]");
                        }

                        // The relation event gets an empty table name and the relation name, and
                        // only the relation registration depends on its Suppress flag.
                        var eventArgs4 = new AutoDefineDataItemEventArgs(string.Empty,
                            parentTable.RelationName);
                        OnAutoDefineTableRelation(eventArgs4);
                        if (!eventArgs4.Suppress)
                            Core.LlDbAddTableRelation(parentTable.ChildTable.TableName,
                                parentTable.ParentTable.TableName, parentTable.RelationName);
                        // The walk continues from the child table fetched by name from m_oDataSet,
                        // carrying the same list so names seen anywhere above stay excluded.
                        DefineChildTables(m_oDataSet.Tables[parentTable.ChildTable.TableName], list);
                    }
                }
            }
        }
        finally
        {
            var disposable = eRelation as IDisposable;
            if (disposable != null)
                disposable.Dispose();
        }
    }

    private void DefineData(DataRow Row, int Level)
    {
        // A walk started here has no prefix and recursion level 0, which clears the visited
        // relation set.
        DefineData(Row, string.Empty, Level, 0);
    }

    private void DefineData(DataRow Row, string Prefix, int Level, int RecursionLevel)
    {
        // The visited set is cleared only at the top of a walk, so a relation is followed at most
        // once per call tree. This stops cycles in the relation graph.
        if (RecursionLevel == 0)
            m_VisitedRelations.Clear();
        // A row is declared only when a prefix is given, meaning a recursive parent row the caller
        // already checked, or when the project uses something under "TableName*".
        if ((!string.IsNullOrEmpty(Prefix)) ||
            (Core.LlPrintIsFieldUsed(Row.Table.TableName + "*") ||
             Core.LlPrintIsVariableUsed(Row.Table.TableName + "*")))
        {
            // Only the master level (0) in AsVariables mode becomes variables; every other row
            // becomes fields.
            if (Level != 0 || (Level == 0 && AutoMasterMode != LlAutoMasterMode.AsVariables))
            {
                if (string.IsNullOrEmpty(Prefix))
                    Fields.AddFromDataRow(Row, AutoDefineField);
                else
                    Fields.AddFromDataRow(Row, Prefix, AutoDefineField);
            }
            else if (Level == 0 && AutoMasterMode == LlAutoMasterMode.AsVariables)
            {
                if (string.IsNullOrEmpty(Prefix))
                    Variables.AddFromDataRow(Row, AutoDefineVariable);
                else
                    Variables.AddFromDataRow(Row, Prefix, AutoDefineVariable);
            }

            string relation;
            string prefix;
            DataRow parentRow;
            // Only relations where this row's table is the child are followed. The walk climbs to
            // parent tables and declares their columns under a relation prefix.
            foreach (DataRelation dataRelation in m_oDataSet.Relations)
                if (!dataRelation.RelationName.StartsWith("_r_") && ReferenceEquals(Row.Table, dataRelation.ChildTable))
                {
                    relation = dataRelation.ChildTable.TableName + "." +
                               dataRelation.ChildColumns[0].ColumnName + "@" + dataRelation.ParentTable.TableName +
                               "." + dataRelation.ParentColumns[0].ColumnName;
                    if (!m_VisitedRelations.Contains(relation))
                    {
                        m_VisitedRelations.Add(relation);
                        // Prefixes chain from the outermost relation inward and always end in ':'.
                        if (string.IsNullOrEmpty(Prefix))
                            prefix = relation + ":";
                        else if (!Prefix.EndsWith(":"))
                            prefix = Prefix + "." + dataRelation.ChildColumns[0].ColumnName +
                                     "@" + dataRelation.ParentTable.TableName + "." +
                                     dataRelation.ParentColumns[0].ColumnName + ":";
                        else
                            prefix = Prefix + dataRelation.ChildTable.TableName + "." +
                                     dataRelation.ChildColumns[0].ColumnName +
                                     "@" + dataRelation.ParentTable.TableName + "." +
                                     dataRelation.ParentColumns[0].ColumnName + ":";
                        if (Core.LlPrintIsFieldUsed(prefix + "*") || Core.LlPrintIsVariableUsed(prefix + "*"))
                        {
                            parentRow = null;
                            try
                            {
                                // A missing or failing parent lookup falls back to an empty schema
                                // row, so the field names are still declared with default values.
                                parentRow = Row.GetParentRow(dataRelation);
                            }
                            catch
                            {
                            }

                            if (parentRow == null)
                                parentRow = GetSchemaRow(dataRelation.ParentTable);
                            // Level is passed on unchanged, so parents of a master row in
                            // AsVariables mode become variables as well.
                            DefineData(parentRow, prefix, Level, RecursionLevel + 1);
                        }
                    }
                }
        }
    }

    /// <summary>
    /// Declares the detail rows belonging to the current master record.
    /// </summary>
    private void DefineDetailRows(bool isDesignMode, bool asFields,
        ref int progressPercent)
    {
        // The current master record's child rows, fetched with the design flag, are declared
        // through the recursive two-pass routine.
        var childRows = ((LlDataRecord)m_MasterSourceEnumerator.Current).GetChildRows(isDesignMode);
        RecursivelyDefineDetailRows(isDesignMode, asFields, ref progressPercent, childRows);
    }

    /// <summary>
    /// With advanced binding, the master row is declared under its table name as prefix. Otherwise
    /// the record and each of its parent records are declared one by one.
    /// </summary>
    private void DefineMasterRow(bool isDesignMode, bool asFields,
        ref int progressPercent)
    {
        // Without advanced binding no row is fetched, and the record path below runs. A null row
        // from the enumerator falls through the same way.
        var parentRow_Current = AdvancedDataBinding
            ? m_MasterSourceEnumerator.GetCurrentRow(isDesignMode)
            : null;
        if (parentRow_Current != null)
        {
            // Master data goes into fields only for list projects. Labels and cards always get it
            // as variables.
            if (asFields && AutoProjectType == LlProject.List)
                Fields.AddFromDataRow(parentRow_Current, parentRow_Current.Table.TableName,
                    AutoDefineField, ref progressPercent);
            else
                Variables.AddFromDataRow(parentRow_Current, parentRow_Current.Table.TableName,
                    AutoDefineVariable, ref progressPercent);
            return;
        }

        // In the generic path the current record is declared first, then each of its parent
        // records, each under its own prefix.
        var current = (LlDataRecord)m_MasterSourceEnumerator.Current;
        DefineRecord(isDesignMode, asFields, current, ref progressPercent);
        var parentRows = current.GetParentRows();
        if (parentRows != null)
            foreach (LlDataRecord item in parentRows)
                DefineRecord(isDesignMode, asFields, item, ref progressPercent);
    }

    /// <summary>
    /// Declares every item of a record under the record's prefix. A handler may rename, change or
    /// suppress each item, and its ProgressPercent is carried forward.
    /// </summary>
    private void DefineRecord(bool isDesignMode, bool asFields,
        LlDataRecord record, ref int progressPercent)
    {
        foreach (LlDataItem recordDataItem in record)
            if (asFields)
            {
                // Without a handler, names and values are added unchanged and the progress value
                // is left as it is.
                if (AutoDefineField != null)
                {
                    var e2 = new AutoDefineElementEventArgs(isDesignMode, recordDataItem.Name, recordDataItem.Value,
                        progressPercent);
                    OnAutoDefineField(e2);
                    if (!e2.Suppress)
                    {
                        // A suppressed item is neither added nor allowed to change the carried
                        // progress value.
                        Fields.Add(record.Prefix + e2.Name, e2.Value);
                        progressPercent = e2.ProgressPercent;
                    }
                }
                else
                {
                    Fields.Add(record.Prefix + recordDataItem.Name, recordDataItem.Value);
                }

                // LL.TableName is the record prefix with its dots removed. For example, "Orders."
                // gives "Orders". It is declared again for each item, with the same value each
                // time.
                var val = record.Prefix.Replace(".", string.Empty);
                Fields.Add("LL.TableName", val);
            }
            else if (AutoDefineVariable != null)
            {
                var e2 = new AutoDefineElementEventArgs(isDesignMode, recordDataItem.Name, recordDataItem.Value,
                    progressPercent);
                OnAutoDefineVariable(e2);
                if (!e2.Suppress)
                {
                    Variables.Add(record.Prefix + e2.Name, e2.Value);
                    progressPercent = e2.ProgressPercent;
                }
            }
            else
            {
                Variables.Add(record.Prefix + recordDataItem.Name, recordDataItem.Value);
            }
    }

    /// <summary>
    /// With a data source, the designer uses the auto project type plus AppendNew when
    /// AutoFileAlsoNew is set. Without one, it opens a list project that may be created new.
    /// </summary>
    public void Design()
    {
        if (m_DataSource != null)
            Design(AutoFileAlsoNew ? (AutoProjectType | LlProject.AppendNew) : AutoProjectType);
        else
            Design(LlProject.List | LlProject.AppendNew);
    }

    public void Design(LlProject projectType)
    {
        // With a data source, the Auto* properties supply the title, file and dialog choice.
        // Without one, the designer gets a null title, an empty file and the file dialog, and
        // SimpleDesign later substitutes its default title.
        if (m_DataSource != null)
            Design(AutoDialogTitle, projectType, AutoDesignerFile, AutoShowSelectFile);
        else
            Design(null, projectType, string.Empty, true);
    }

    public void Design(LlProject projectType, string projectFile)
    {
        // The given file is used as is. The file dialog appears only with a data source and
        // AutoShowSelectFile set, and never without a data source.
        if (m_DataSource != null)
            Design(AutoDialogTitle, projectType, projectFile, AutoShowSelectFile);
        else
            Design(null, projectType, projectFile, false);
    }

    public void Design(string designerTitle, LlProject projectType, string projectFile, bool showFileSelect)
    {
        // This forwards to the full overload with no user data and the active form as owner.
        Design(null, GetActiveWindow(), designerTitle, projectType, projectFile, showFileSelect);
    }

    /// <summary>
    /// AutoProjectType is changed for the call and restored in finally, because the define routines
    /// read it during the run.
    /// </summary>
    public void Design(object userData, IntPtr windowHandle, string designerTitle, LlProject projectType,
        string projectFile, bool showFileSelect)
    {
        var originProjectType = AutoProjectType;
        AutoProjectType = projectType;
        try
        {
            // A null DataSource makes SimpleDesign raise the public DefineVariables and
            // DefineFields events. Otherwise AutoDesign picks a data path.
            if (m_DataSource != null)
                AutoDesign(designerTitle, projectType, projectFile, showFileSelect);
            else
                SimpleDesign(userData, windowHandle, designerTitle, projectType, projectFile, showFileSelect);
        }
        finally
        {
            AutoProjectType = originProjectType;
        }
    }

    public void Design(object userData, IWin32Window owner, string designerTitle, LlProject projectType,
        string projectFile, bool showFileSelect)
    {
        // owner.Handle is read at once, so owner must not be null.
        Design(userData, owner.Handle, designerTitle, projectType, projectFile, showFileSelect);
    }

    /// <summary>
    /// Disposes the collections, then the core, and releases the job lock in the finally block, so
    /// the lock is freed even when a collection throws. Only the last collection exception is
    /// rethrown; earlier ones are dropped. The disposed flag makes a second call skip all native
    /// cleanup.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!disposed)
            try
            {
                Exception exception = null;
                // disposed is set before any cleanup, so an exception thrown below still blocks a
                // second attempt.
                disposed = true;
                if (m_Fields != null)
                    try
                    {
                        m_Fields.Dispose();
                    }
                    catch (Exception ex)
                    {
                        exception = ex;
                    }

                if (m_Variables != null)
                    try
                    {
                        m_Variables.Dispose();
                    }
                    catch (Exception ex)
                    {
                        exception = ex;
                    }

                if (m_ChartFields != null)
                    try
                    {
                        m_ChartFields.Dispose();
                    }
                    catch (Exception ex)
                    {
                        exception = ex;
                    }

                // A handle of -1 means no job is open, so there is nothing to detach or dispose.
                if (m_Core != null && m_Core.Handle != -1)
                    try
                    {
                        // The callback is detached before the core is disposed so native code
                        // cannot call back into a delegate of a disposed object.
                        if (m_EnableCallbacks)
                            m_Core.LlSetNotificationCallback(null);
                    }
                    finally
                    {
                        m_Core.Dispose();
                    }

                if (exception != null)
                    throw exception;
            }
            finally
            {
                if (holdsLock) ReleaseLock();
            }

        // The base dispose and SuppressFinalize run even on a repeat call. This is harmless
        // because the guarded block above is skipped.
        base.Dispose(disposing);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Parses, evaluates and frees an expression. A handle of 0 means a parse error, and the
    /// message from the core is included in the thrown exception. The handle is not freed if
    /// evaluation throws.
    /// </summary>
    public object EvaluateExpression(string expression, bool includeFields)
    {
        var iExprHandle = Core.LlExprParse(expression, includeFields);
        if (iExprHandle == 0)
            throw new LL_Expression_Exception(string.Format("Expression invalid: \"{0}\"",
                Core.LlExprError()));
        var objVal = Core.LlExprEvaluateVar(iExprHandle);
        Core.LlExprFree(iExprHandle);
        return objVal;
    }

    /// <summary>
    /// The finalizer runs on the finalizer thread, so the Monitor.Exit in ReleaseLock cannot
    /// succeed there. The exception is swallowed, but the lock stays taken until an owning thread
    /// releases it.
    /// </summary>
    ~ListLabel()
    {
        Dispose(false);
    }

    /// <summary>
    /// Dispatches every native notification by message number to the matching event. If no handler
    /// is attached, the message is ignored and 0 is returned. Structures are copied out of lParam
    /// and written back afterwards, so handler changes to CallbackData reach native code.
    /// </summary>
    private int GeneralLlCallback(short nMsg, IntPtr lParam, int lUserParam)
    {
        switch (nMsg)
        {
            case 0:
            {
                // User objects are drawn either by a per-name handler from UserObjects or by the
                // DrawUserObject event. The name lookup lowercases the name, so keys in
                // UserObjects must be stored in lowercase.
                if (UserObjects.Count <= 0 && DrawUserObject == null) break;
                var originalobject =
                    (LlDrawUserObj)Marshal.PtrToStructure(lParam, typeof(LlDrawUserObj));
                var e = new DrawUserObjectEventArgs(originalobject);
                if (!UserObjects.Contains(e.Name.ToLower()))
                {
                    OnDrawUserObject(e);
                }
                else
                {
                    var datadrawnHandler =
                        (DrawUserObjectHandler)UserObjects[e.Name.ToLower()];
                    datadrawnHandler(this, e);
                }

                // The Graphics is flushed before the structure is written back and the args
                // disposed, so pending drawing reaches the native DC.
                e.Graphics.Flush();
                Marshal.StructureToPtr(e.CallbackData, lParam, true);
                e.Dispose();
                break;
            }
            case 1:
            {
                // Same per-name dispatch as drawing: keys are lowercase, with the EditUserObject
                // event as the fallback.
                if (UserObjectsDialogs.Count <= 0 && EditUserObject == null) break;
                var llEditUserObj = (LlEditUserObj)Marshal.PtrToStructure(lParam, typeof(LlEditUserObj));
                var args = new EditUserObjectEventArgs(llEditUserObj);
                if (!UserObjectsDialogs.Contains(args.Name.ToLower()))
                {
                    OnEditUserObject(args);
                }
                else
                {
                    var datadrawnHandler =
                        (EditUserObjectHandler)UserObjectsDialogs[args.Name.ToLower()];
                    datadrawnHandler(this, args);
                }

                Marshal.StructureToPtr(args.CallbackData, lParam, true);
                break;
            }
            // The table line structure is read but never written back, and the args are disposed
            // after the handler.
            case 10:
            {
                if (DrawTableLine == null) break;
                var datadrawnPrintArgs =
                    new DrawTableLineEventArgs(
                        (LlTableLine)Marshal.PtrToStructure(lParam, typeof(LlTableLine)));
                OnDrawTableLine(datadrawnPrintArgs);
                datadrawnPrintArgs.Dispose();
                break;
            }
            // This works the same as the table line case: the field structure is copied in, passed
            // to the handler and the args disposed.
            case 11:
            {
                if (DrawTableField == null) break;
                var drawFieldEventArgs =
                    new DrawTableFieldEventArgs(
                        (LlTableField)Marshal.PtrToStructure(lParam, typeof(LlTableField)));
                OnDrawTableField(drawFieldEventArgs);
                drawFieldEventArgs.Dispose();
                break;
            }
            // The evaluation result travels back only through CallbackData, which is written to
            // lParam after the handler.
            case 12:
            {
                if (Evaluate == null) break;
                var args = new EvaluateEventArgs(
                    (LlExtFct)Marshal.PtrToStructure(lParam, typeof(LlExtFct)));
                OnEvaluate(args);
                Marshal.StructureToPtr(args.CallbackData, lParam, true);
                break;
            }
            case 20:
            {
                if (DrawObject == null) break;
                var datadrawnPrintArgs =
                    new DrawObjectEventArgs(
                        (LlObject)Marshal.PtrToStructure(lParam, typeof(LlObject)));
                OnDrawObject(datadrawnPrintArgs);
                // A return value of 1 tells the native side to hide the object. It is read before
                // the args are disposed.
                var result_ll = datadrawnPrintArgs.HideObject ? 1 : 0;
                Marshal.StructureToPtr(datadrawnPrintArgs.CallbackData, lParam, true);
                datadrawnPrintArgs.Dispose();
                return result_ll;
            }
            // Page drawing: the structure is copied in, and the args are disposed when the handler
            // returns.
            case 21:
            {
                if (DrawPage == null) break;
                var datadrawnPrintArgs =
                    new DrawPageEventArgs(
                        (LlPage)Marshal.PtrToStructure(lParam, typeof(LlPage)));
                OnDrawPage(datadrawnPrintArgs);
                datadrawnPrintArgs.Dispose();
                break;
            }
            // Project drawing follows the same copy-in and dispose pattern as page drawing.
            case 22:
            {
                if (DrawProject == null) break;
                var datadrawnPrintArgs =
                    new DrawProjectEventArgs(
                        (LlProjectStruct)Marshal.PtrToStructure(lParam, typeof(LlProjectStruct)));
                OnDrawProject(datadrawnPrintArgs);
                datadrawnPrintArgs.Dispose();
                break;
            }
            case 30:
            {
                if (ShowHelp == null) break;
                // lParam packs two 16-bit values: the high word is the help type and the low word
                // is the context. For example, 0x00050003 gives type 5 and context 3.
                var e = new ShowHelpEventArgs((LlHelpType)GetHIWORD((int)lParam),
                    GetLOWORD((int)lParam), new DesignerWindow());
                OnShowHelp(e);
                return e.IsProcessed ? 1 : 0;
            }
            // The raw lParam goes to the args with a new DesignerWindow, and the message is
            // answered with 0.
            case 31:
            {
                if (EnableMenu == null) break;
                OnEnableMenu(new EnableMenuEventArgs(lParam, new DesignerWindow()));
                break;
            }
            case 32:
            {
                if (ModifyMenu == null) break;
                OnModifyMenu(new ModifyMenuEventArgs(lParam, new DesignerWindow()));
                break;
            }
            // lParam is treated as an int id, and the return value reports only whether the
            // handler marked it processed.
            case 33:
            {
                if (SelectMenu == null) break;
                var args = new SelectMenuEventArgs((int)lParam, new DesignerWindow());
                OnSelectMenu(args);
                return args.IsProcessed ? 1 : 0;
            }
            case 34:
            {
                if (ViewerButtonState == null) break;
                // The high word carries the button id and the low word carries its current state.
                // The handler's State becomes the return value.
                var e = new ViewerButtonStateEventArgs(GetHIWORD((int)lParam),
                    (LlViewerButtonState)GetLOWORD((int)lParam), new ViewerWindow());
                OnViewerButtonState(e);
                return (int)e.State;
            }
            case 35:
            {
                if (VariableHelpText == null) break;
                var e = new VariableHelpTextEventArgs(Marshal.PtrToStringUni(lParam));
                OnVariableHelpText(e);
                // The help text is copied into COM task memory and the pointer is returned as the
                // callback result, so the native side receives its own copy of the string.
                return (int)Marshal.StringToCoTaskMemUni(e.HelpText);
            }
            // The meter structure is copied for the handler, and nothing is written back.
            case 37:
            {
                if (InfoMeter == null) break;
                OnInfoMeter(new InfoMeterEventArgs(
                    (LlMeterInfo)Marshal.PtrToStructure(lParam, typeof(LlMeterInfo))));
                break;
            }
            // lParam is passed as the button id with a new ViewerWindow.
            case 38:
            {
                if (ViewerButtonClicked == null) break;
                var args = new ViewerButtonClickedEventArgs((int)lParam, new ViewerWindow());
                OnViewerButtonClicked(args);
                return args.IsProcessed ? 1 : 0;
            }
            case 40:
            {
                if (HostPrinter == null) break;
                var datadrawnPrintArgs =
                    new HostPrinterEventArgs(
                        (LlPrinter)Marshal.PtrToStructure(lParam, typeof(LlPrinter)));
                OnHostPrinter(datadrawnPrintArgs);
                Marshal.StructureToPtr(datadrawnPrintArgs.CallbackData, lParam, true);
                // The handler's ResultValue is passed back unchanged as the callback result.
                return datadrawnPrintArgs.ResultValue;
            }
            case 51:
            {
                if (ExpressionError == null) break;
                OnExpressionError(
                    new ExpressionErrorEventArgs(Marshal.PtrToStringUni(lParam)));
                break;
            }
            // The three DC-change messages share one pattern: the LlPrinter structure is copied
            // in, passed to its own event and written back to lParam.
            case 52:
            {
                if (ChangeDCPropertiesCreate == null) break;
                var args = new ChangeDCPropertiesCreateEventArgs(
                    (LlPrinter)Marshal.PtrToStructure(lParam, typeof(LlPrinter)));
                OnChangeDCPropertiesCreate(args);
                Marshal.StructureToPtr(args.CallbackData, lParam, true);
                break;
            }
            case 53:
            {
                if (ChangeDCPropertiesDoc == null) break;
                var args = new ChangeDCPropertiesDocEventArgs(
                    (LlPrinter)Marshal.PtrToStructure(lParam, typeof(LlPrinter)));
                OnChangeDCPropertiesDoc(args);
                Marshal.StructureToPtr(args.CallbackData, lParam, true);
                break;
            }
            case 54:
            {
                if (ChangeDCPropertiesPage == null) break;
                var args = new ChangeDCPropertiesPageEventArgs(
                    (LlPrinter)Marshal.PtrToStructure(lParam, typeof(LlPrinter)));
                OnChangeDCPropertiesPage(args);
                Marshal.StructureToPtr(args.CallbackData, lParam, true);
                break;
            }
            // The job info is only reported, so no write-back follows.
            case 58:
            {
                if (PrintJobInfo == null) break;
                var args = new PrintJobInfoEventArgs(
                    (LlPrintJobInfo)Marshal.PtrToStructure(lParam, typeof(LlPrintJobInfo)));
                OnPrintJobInfo(args);
                break;
            }
            // The file name arrives as a Unicode string at lParam.
            case 61:
            {
                if (SaveFilename == null) break;
                OnSaveFilename(
                    new SaveFilenameEventArgs(Marshal.PtrToStringUni(lParam)));
                break;
            }
            // No data is read from lParam for this message.
            case 1000:
            {
                if (FailsFilter == null) break;
                OnFailsFilter(new EventArgs());
                break;
            }
        }

        // Every message without its own return, and every unknown message, answers 0.
        return 0;
    }

    /// <summary>
    /// Upper 16 bits of a 32-bit value. For example, 0x00050003 gives 5.
    /// </summary>
    private int GetHIWORD(int Value)
    {
        // The mask keeps the result between 0 and 65535 even when the sign bit is set. For
        // example, -1 gives 65535.
        return (Value >> 16) & 0xFFFF;
    }

    /// <summary>
    /// Lower 16 bits of a 32-bit value. For example, 0x00050003 gives 3.
    /// </summary>
    private int GetLOWORD(int Value)
    {
        return Value & 0xFFFF;
    }

    /// <summary>
    /// NewRow returns a detached row filled with column defaults. It is never added to the table,
    /// so declaring it leaves the data unchanged.
    /// </summary>
    protected DataRow GetSchemaRow(DataTable dt)
    {
        return dt.NewRow();
    }

    /// <summary>
    /// Opens the native job, then applies every default option through the property setters. The
    /// core must be created first, because every setter below calls into it.
    /// </summary>
    protected void Init(LlLanguage language, CultureInfo culture, bool enableCallbacks, string debugLogFilePath)
    {
        // The core is created only on the first Init, and a later call reuses it.
        if (m_Core == null)
            m_Core = new LlCore(this);
        Dictionary = new ListLabelDictionary(this);
        // Debug goes through its setter, which calls the core, so the core must exist at this
        // point.
        Debug = LlDebug.None;
        // The log path is set before Debug turns on file logging, so the first log line already
        // goes to this file.
        if (debugLogFilePath != null)
        {
            Core.LlSetOptionString(LlOptionString.LogFilePath, debugLogFilePath);
            Debug = LlDebug.Enabled | LlDebug.LogToFile;
        }

        // The RTF limit reaches the core before the job opens, in the same order the Language
        // setter uses.
        Core.LlSetOption(LlOption.MaxRTFVersion, m_MaxRTFVersion);
        // A culture wins over the language: its LCID opens the job and m_Language stays at
        // Default.
        if (culture != null)
        {
            Core.LlJobOpenLCID(culture.LCID);
        }
        else
        {
            m_Language = language;
            Core.LlJobOpen((int)language);
        }

        // The dialog style fields set by the constructor are pushed to the newly opened job.
        UpdateDlgboxMode();
        m_EnableCallbacks = enableCallbacks;
        if (m_EnableCallbacks)
        {
            // The delegate is kept in a field so the garbage collector cannot collect it while
            // native code still holds the function pointer.
            m_cb = GeneralLlCallback;
            Core.LlSetNotificationCallback(m_cb);
            // int.MaxValue sets every mask bit, so all notifications are delivered and filtered in
            // GeneralLlCallback.
            Core.LlSetOption(LlOption.CallbackMask, int.MaxValue);
        }

        // The collections are created after the job opens, and each of them is given this
        // instance.
        m_Fields = new FieldCollection(this);
        m_Variables = new VariableCollection(this);
        m_ChartFields = new ChartFieldCollection(this);
        m_DesignerFunctions = new DesignerFunctionCollection();
        m_DesignerObjects = new DesignerObjectCollection();
        LicensingInfo = string.Empty;
        ProjectPassword = string.Empty;
        HelpAvailable = true;
        AutoMultipage = true;
        SpaceOptimization = true;
        VarsCaseSensitive = false;
        m_MaxRTFVersion = MaxRTFVersionDefault;
        XlatVarNames = true;
        CreateInfo = true;
        AddVarsToFields = false;
        ConvertCRLF = false;
        DelayTableHeader = true;
        EMFResolution = 0;
        MultipleTableLines = true;
        NewExpressions = LlNewExpressions.MLL10;
        NoNoTableCheck = false;
        NoParameterCheck = false;
        OfnDialogExplorer = true;
        SortVariables = true;
        StorageSystem = LlStorageSystem.SingleFile;
        SupportPageBreak = true;
        TableColoring = LlTableColoring.ListLabel;
        UseBarcodeSizes = false;
        UseHostprinter = false;
        InterCharSpacing = false;
        IncludeFontDescent = false;
        UseChartFields = false;
        // This only stores the flag. The callback registration above is already done.
        EnableCallbacks = enableCallbacks;
        Dialog3DText = LlDialog3DText.Plain;
        CompressStorage = true;
        PreviewZoom = 100;
        TabStops = LlTabStop.TAB;
        DialogButtons = LlDialogBitmapButton.MapilBitmap2;
        DialogFrame = LlDialogFrame.Standard;
        // DialogButtons, DialogFrame, Dialog3DText and DialogMode each call UpdateDlgboxMode from
        // their setters, so the flags are resent after every one of these assignments.
        DialogMode = (LlDialogMode)OBJ_ENHMETAFILE;
        NoPrintJobSupervision = false;
    }

    /// <summary>
    /// Starts a fresh enumeration of the bound data, already placed on the first record. An empty
    /// source throws unless this is design time.
    /// </summary>
    private void InitDataBinding(bool isDesignMode)
    {
        m_MasterSource = new LlDataSource(DataSource, DataMember);
        m_MasterSourceEnumerator = (LlDataSourceEnumerator)m_MasterSource.GetEnumerator();
        if (m_MasterSourceEnumerator.MoveNext() == false && !isDesignMode)
            throw new LL_NoData_Exception("Database contains no data or is not accessible.");
    }

    protected bool IsRunningInWebApp()
    {
        return false;
    }

    /// <summary>
    /// Reads the number as an eight-digit DDMMYYYY value. Digits 0–1 are the day, 2–3 the month and
    /// 4–7 the year. For example, 25122023 gives 2023-12-25. The fractional part is rounded away by
    /// the format, and a day below 10 relies on the zero padding.
    /// </summary>
    protected DateTime JulianToDate(double myDate)
    {
        var str = myDate.ToString("00000000");
        return new DateTime(int.Parse(str.Substring(4, 4)), int.Parse(str.Substring(2, 2)),
            int.Parse(str.Substring(0, 2)));
    }

    /// <summary>
    /// Each raise helper checks its event for null and calls it with this instance as sender. They
    /// are virtual, so a subclass can intercept them.
    /// </summary>
    protected virtual void OnAutoDefineField(AutoDefineElementEventArgs e)
    {
        if (AutoDefineField != null)
            AutoDefineField(this, e);
    }

    /// <summary>
    /// Declares fields for one record and reports whether it was the last record. In AsVariables
    /// mode the whole report for the next master row is driven from here, recursively.
    /// </summary>
    private void OnAutoDefineFields(DefineElementsEventArgs e)
    {
        // The new-line event runs before any field of this record is declared.
        OnAutoDefineNewLine(new AutoDefineNewLineEventArgs(e.IsDesignMode));
        // Only a plain DataSet takes the master-mode switch. Any other source declares just the
        // current record as fields.
        if (DataSource is DataSet)
            switch (AutoMasterMode)
            {
                // With None, only the current master row is declared as fields.
                case LlAutoMasterMode.None:
                    DefineMasterRow(e.IsDesignMode, true, ref e._ProgressPercent);
                    break;
                case LlAutoMasterMode.AsVariables:
                {
                    // In AsVariables mode only the current master record's detail rows become
                    // fields here, because the master data was declared as variables earlier.
                    DefineDetailRows(e.IsDesignMode, true, ref e._ProgressPercent);
                    if (e.IsDesignMode)
                        break;
                    // Moving to the next master row ends the current part: fields are flushed, the
                    // project state is reset, and new variables are declared before the recursion
                    // handles that row's details.
                    var flag = m_MasterSourceEnumerator.MoveNext();
                    if (!flag)
                    {
                        e.IsLastRecord = true;
                        break;
                    }

                    while (Core.LlPrintFields() == -998)
                    {
                        OnAutoDefineNewPage(new AutoDefineNewPageEventArgs(e.IsDesignMode));
                        Core.LlPrint();
                    }

                    while (Core.LlPrintFieldsEnd() == -998) OnAutoDefineNewPage(new AutoDefineNewPageEventArgs(e.IsDesignMode));
                    Core.LlPrintResetProjectState();
                    OnAutoDefineNewPage(new AutoDefineNewPageEventArgs(e.IsDesignMode));
                    OnAutoDefineVariables(new DefineElementsEventArgs(e.UserData, e.IsDesignMode, e.ProgressPercent,
                        e.IsDesignMode, false));
                    while (!Core.LlPrint()) OnAutoDefineNewPage(new AutoDefineNewPageEventArgs(e.IsDesignMode));
                    var eventArgs = new DefineElementsEventArgs(e.UserData, e.IsDesignMode, e.ProgressPercent,
                        e.IsDesignMode, false);
                    // The recursive call handles the next master row, and its IsLastRecord is
                    // copied up, so the outermost call reports the end only after the last master
                    // row's details are done.
                    OnAutoDefineFields(eventArgs);
                    e.IsLastRecord = eventArgs.IsLastRecord;
                    break;
                }
                // With AsFields, the master row is declared first and then its detail rows, all as
                // fields.
                case LlAutoMasterMode.AsFields:
                    DefineMasterRow(e.IsDesignMode, true, ref e._ProgressPercent);
                    DefineDetailRows(e.IsDesignMode, true, ref e._ProgressPercent);
                    break;
            }
        else
            DefineMasterRow(e.IsDesignMode, true, ref e._ProgressPercent);
        // Advancing the enumerator here is what decides IsLastRecord for the print loops.
        if (!e.IsDesignMode)
            if (AutoMasterMode == LlAutoMasterMode.AsFields ||
                AutoMasterMode == LlAutoMasterMode.None)
                e.IsLastRecord = !m_MasterSourceEnumerator.MoveNext();
    }

    protected virtual void OnAutoDefineNewLine(AutoDefineNewLineEventArgs e)
    {
        if (AutoDefineNewLine != null)
            AutoDefineNewLine(this, e);
    }

    protected virtual void OnAutoDefineNewPage(AutoDefineNewPageEventArgs e)
    {
        if (AutoDefineNewPage != null)
            AutoDefineNewPage(this, e);
    }

    protected virtual void OnAutoDefineTable(AutoDefineDataItemEventArgs e)
    {
        if (AutoDefineTable != null)
            AutoDefineTable(this, e);
    }

    protected virtual void OnAutoDefineTableRelation(AutoDefineDataItemEventArgs e)
    {
        if (AutoDefineTableRelation != null)
            AutoDefineTableRelation(this, e);
    }

    protected virtual void OnAutoDefineTableSortOrder(AutoDefineDataItemEventArgs e)
    {
        if (AutoDefineTableSortOrder != null)
            AutoDefineTableSortOrder(this, e);
    }

    protected virtual void OnAutoDefineVariable(AutoDefineElementEventArgs e)
    {
        if (AutoDefineVariable != null)
            AutoDefineVariable(this, e);
    }

    /// <summary>
    /// For labels and cards each call declares one record as variables and advances the enumerator.
    /// For lists, variables are declared only in AsVariables mode.
    /// </summary>
    private void OnAutoDefineVariables(DefineElementsEventArgs e)
    {
        // Every variable declaration starts with the page event, also during design.
        OnAutoDefineNewPage(new AutoDefineNewPageEventArgs(e.IsDesignMode));
        if (AutoProjectType == LlProject.Card || AutoProjectType == LlProject.Label)
        {
            DefineMasterRow(e.IsDesignMode, false, ref e._ProgressPercent);
            if (!e.IsDesignMode)
                e.IsLastRecord = !m_MasterSourceEnumerator.MoveNext();
        }
        else if (AutoMasterMode == LlAutoMasterMode.AsVariables)
        {
            DefineMasterRow(e.IsDesignMode, false, ref e._ProgressPercent);
        }
    }

    protected virtual void OnChangeDCPropertiesCreate(ChangeDCPropertiesCreateEventArgs e)
    {
        if (ChangeDCPropertiesCreate != null)
            ChangeDCPropertiesCreate(this, e);
    }

    protected virtual void OnChangeDCPropertiesDoc(ChangeDCPropertiesDocEventArgs e)
    {
        if (ChangeDCPropertiesDoc != null)
            ChangeDCPropertiesDoc(this, e);
    }

    protected virtual void OnChangeDCPropertiesPage(ChangeDCPropertiesPageEventArgs e)
    {
        if (ChangeDCPropertiesPage != null)
            ChangeDCPropertiesPage(this, e);
    }

    protected virtual void OnDefineFields(DefineElementsEventArgs e)
    {
        if (DefineFields != null)
            DefineFields(this, e);
    }

    protected virtual void OnDefinePrintOptions(EventArgs e)
    {
        if (DefinePrintOptions != null)
            DefinePrintOptions(this, e);
    }

    protected virtual void OnDefineVariables(DefineElementsEventArgs e)
    {
        if (DefineVariables != null)
            DefineVariables(this, e);
    }

    protected virtual void OnDrawObject(DrawObjectEventArgs e)
    {
        if (DrawObject != null)
            DrawObject(this, e);
    }

    protected virtual void OnDrawPage(DrawPageEventArgs e)
    {
        if (DrawPage != null)
            DrawPage(this, e);
    }

    protected virtual void OnDrawProject(DrawProjectEventArgs e)
    {
        if (DrawProject != null)
            DrawProject(this, e);
    }

    protected virtual void OnDrawTableField(DrawTableFieldEventArgs e)
    {
        if (DrawTableField != null)
            DrawTableField(this, e);
    }

    protected virtual void OnDrawTableLine(DrawTableLineEventArgs e)
    {
        if (DrawTableLine != null)
            DrawTableLine(this, e);
    }

    protected virtual void OnDrawUserObject(DrawUserObjectEventArgs e)
    {
        if (DrawUserObject != null)
            DrawUserObject(this, e);
    }

    protected virtual void OnEditUserObject(EditUserObjectEventArgs e)
    {
        if (EditUserObject != null)
            EditUserObject(this, e);
    }

    protected virtual void OnEnableMenu(EnableMenuEventArgs e)
    {
        if (EnableMenu != null)
            EnableMenu(this, e);
    }

    protected virtual void OnEvaluate(EvaluateEventArgs e)
    {
        if (Evaluate != null)
            Evaluate(this, e);
    }

    protected virtual void OnExpressionError(ExpressionErrorEventArgs e)
    {
        if (ExpressionError != null)
            ExpressionError(this, e);
    }

    protected virtual void OnFailsFilter(EventArgs e)
    {
        if (FailsFilter != null)
            FailsFilter(this, e);
    }

    protected virtual void OnHostPrinter(HostPrinterEventArgs e)
    {
        if (HostPrinter != null)
            HostPrinter(this, e);
    }

    protected virtual void OnInfoMeter(InfoMeterEventArgs e)
    {
        if (InfoMeter != null)
            InfoMeter(this, e);
    }

    protected virtual void OnModifyMenu(ModifyMenuEventArgs e)
    {
        if (ModifyMenu != null)
            ModifyMenu(this, e);
    }

    protected virtual void OnPrintJobInfo(PrintJobInfoEventArgs e)
    {
        if (PrintJobInfo != null)
            PrintJobInfo(this, e);
    }

    protected virtual void OnSaveFilename(SaveFilenameEventArgs e)
    {
        if (SaveFilename != null)
            SaveFilename(this, e);
    }

    protected virtual void OnSelectMenu(SelectMenuEventArgs e)
    {
        if (SelectMenu != null)
            SelectMenu(this, e);
    }

    protected virtual void OnShowHelp(ShowHelpEventArgs e)
    {
        if (ShowHelp != null)
            ShowHelp(this, e);
    }

    protected virtual void OnVariableHelpText(VariableHelpTextEventArgs e)
    {
        if (VariableHelpText != null)
            VariableHelpText(this, e);
    }

    protected virtual void OnViewerButtonClicked(ViewerButtonClickedEventArgs e)
    {
        if (ViewerButtonClicked != null)
            ViewerButtonClicked(this, e);
    }

    protected virtual void OnViewerButtonState(ViewerButtonStateEventArgs e)
    {
        if (ViewerButtonState != null)
            ViewerButtonState(this, e);
    }

    /// <summary>
    /// Tells the core about the dataset's tables, sort orders and relations before design or print.
    /// With no DataMember, every table and relation is declared flat. With a DataMember, that table
    /// is the root and only tables reachable through its child relations follow.
    /// </summary>
    protected virtual void PassDataStructure()
    {
        // A null table name clears the tables declared by a previous run.
        Core.LlDbAddTable(null);
        // The DataSet is resolved from DataSource on every call, so it follows any change to
        // DataSource since the last run.
        if (DataSource is DataViewManager)
        {
            var dataViewManager = DataSource as DataViewManager;
            m_oDataSet = dataViewManager.DataSet;
            m_oDataViewManager = dataViewManager;
        }
        else if (DataSource is DataSet)
        {
            m_oDataSet = DataSource as DataSet;
        }

        if (DataMember == null || DataMember.Length == 0)
        {
            // Without a DataMember, every table gets level-1 example data, so all of their columns
            // become fields.
            foreach (DataTable dataTable4 in m_oDataSet.Tables)
            {
                var eventArgs3 =
                    new AutoDefineDataItemEventArgs(dataTable4.TableName, dataTable4.TableName);
                OnAutoDefineTable(eventArgs3);
                if (!eventArgs3.Suppress)
                {
                    Core.LlDbAddTable(dataTable4.TableName);
                    if (m_oDataViewManager == null)
                    {
                        if (dataTable4.DefaultView.Count != 0)
                            DefineData(dataTable4.DefaultView[0].Row, 1);
                        else
                            DefineData(GetSchemaRow(dataTable4), 1);
                    }
                    else
                    {
                        var dataView3 = m_oDataViewManager.CreateDataView(dataTable4);
                        if (dataView3.Count != 0)
                            DefineData(dataView3[0].Row, 1);
                        else
                            DefineData(GetSchemaRow(dataView3.Table), 1);
                    }

                    foreach (DataColumn column2 in dataTable4.Columns)
                    {
                        var eventArgs = new AutoDefineDataItemEventArgs(dataTable4.TableName,
                            column2.ColumnName + " ASC");
                        OnAutoDefineTableSortOrder(eventArgs);
                        if (!eventArgs.Suppress)
                            Core.LlDbAddTableSortOrder(dataTable4.TableName, eventArgs.Name,
                                Dictionary.Fields.GetItemDisplayName(column2.ColumnName, true) + " [+]");
                        var eventArgs2 = new AutoDefineDataItemEventArgs(dataTable4.TableName,
                            column2.ColumnName + " DESC");
                        OnAutoDefineTableSortOrder(eventArgs2);
                        if (!eventArgs2.Suppress)
                            Core.LlDbAddTableSortOrder(dataTable4.TableName, eventArgs2.Name,
                                Dictionary.Fields.GetItemDisplayName(column2.ColumnName, true) + " [-]");
                    }
                }
            }

            // Every relation of the dataset is offered here, without the "_r_" name filter used in
            // the DataMember branch.
            foreach (DataRelation dataRelation in m_oDataSet.Relations)
            {
                var e3 = new AutoDefineDataItemEventArgs(string.Empty, dataRelation.RelationName);
                OnAutoDefineTableRelation(e3);
                if (!e3.Suppress)
                    Core.LlDbAddTableRelation(dataRelation.ChildTable.TableName, dataRelation.ParentTable.TableName,
                        dataRelation.RelationName);
            }
        }
        else
        {
            // -55 is passed to the core's error check when the DataMember table does not exist.
            if (m_oDataSet.Tables[DataMember] == null)
                LLException.CheckReturn(-55);
            // The root table event gets DataMember as both the table and the item name.
            var eventArgs = new AutoDefineDataItemEventArgs(DataMember, DataMember);
            OnAutoDefineTable(eventArgs);
            if (!eventArgs.Suppress)
            {
                Core.LlDbAddTable(DataMember);
                // In AsVariables mode the root table is registered as the master table, so its
                // rows are supplied as variables.
                if (AutoMasterMode == LlAutoMasterMode.AsVariables)
                    Core.LlDbSetMasterTable(DataMember);
                
                var table = m_oDataSet.Tables[DataMember];
                if (m_oDataViewManager == null)
                {
                    // The root example row is declared at level 0, so in AsVariables mode its
                    // columns become variables.
                    if (table.DefaultView.Count != 0)
                        DefineData(table.DefaultView[0].Row, 0);
                    else
                        DefineData(GetSchemaRow(table), 0);
                }
                else
                {
                    var dataView = m_oDataViewManager.CreateDataView(table);
                    if (dataView.Count != 0)
                        DefineData(dataView[0].Row, 0);
                    else
                        DefineData(GetSchemaRow(dataView.Table), 0);
                }

                foreach (DataColumn column in table.Columns)
                {
                    var eventArgs4 = new AutoDefineDataItemEventArgs(table.TableName,
                        column.ColumnName + " ASC");
                    OnAutoDefineTableSortOrder(eventArgs4);
                    if (!eventArgs4.Suppress)
                        Core.LlDbAddTableSortOrder(table.TableName, eventArgs4.Name,
                            Dictionary.Fields.GetItemDisplayName(column.ColumnName, true) + " [+]");
                    var eventArgs5 = new AutoDefineDataItemEventArgs(table.TableName,
                        column.ColumnName + " DESC");
                    OnAutoDefineTableSortOrder(eventArgs5);
                    if (!eventArgs5.Suppress)
                        Core.LlDbAddTableSortOrder(table.TableName, eventArgs5.Name,
                            Dictionary.Fields.GetItemDisplayName(column.ColumnName, true) + " [-]");
                }
            }

            // Child tables are walked whether or not the root table was suppressed, starting with
            // an empty name list.
            var parentTable = m_oDataSet.Tables[DataMember];
            var array = new ArrayList();
            DefineChildTables(parentTable, array);
        }
    }

    public void Print()
    {
        // With a data source, AutoProjectType is used. Without one, a list project is printed.
        if (m_DataSource != null)
            Print(AutoProjectType);
        else
            Print(LlProject.List);
    }

    public void Print(LlProject projectType)
    {
        if (m_DataSource != null)
            Print(projectType, AutoDesignerFile, AutoShowSelectFile);
        else
            Print(projectType, string.Empty, true);
    }

    public void Print(LlProject projectType, string projectFile)
    {
        if (m_DataSource != null)
            Print(projectType, projectFile, AutoShowSelectFile);
        else
            Print(projectType, projectFile, false);
    }

    public void Print(LlProject projectType, string projectFile, bool showFileSelect)
    {
        // Without a data source the destination defaults to Export rather than AutoDestination.
        if (m_DataSource != null)
            Print(projectType, projectFile, showFileSelect, AutoDestination);
        else
            Print(projectType, projectFile, showFileSelect, LlPrintMode.Export);
    }

    public void Print(LlProject projectType, string projectFile, bool showFileSelect, LlPrintMode printMode)
    {
        // Without a data source the progress box is NormalWait, the title is empty and the options
        // dialog is shown. Both branches take the temp path from the core.
        if (m_DataSource != null)
            Print(null, projectType, projectFile, showFileSelect, printMode,
                AutoBoxType, GetActiveWindow(), AutoDialogTitle, AutoShowPrintOptions,
                Core.TempPath);
        else
            Print(null, projectType, projectFile, showFileSelect, printMode,
                LlBoxType.NormalWait, GetActiveWindow(), string.Empty,
                true, Core.TempPath);
    }

    public void Print(LlProject projectType, string projectFile, bool showFileSelect, LlPrintMode printMode,
        LlBoxType boxType, string dialogTitle, bool showPrintOptions, string tempPath)
    {
        Print(null, projectType, projectFile, showFileSelect, printMode, boxType, GetActiveWindow(), dialogTitle,
            showPrintOptions, tempPath);
    }

    public void Print(object userData, LlProject projectType, string projectFile, bool showFileSelect,
        LlPrintMode printMode, LlBoxType boxType, IntPtr windowHandle, string dialogTitle, bool showPrintOptions,
        string tempPath)
    {
        // AutoProjectType is changed for the call and restored in finally. Its setter also turns
        // an AppendNew bit into AutoFileAlsoNew = true, and that change stays after the restore.
        var originProjecttype = AutoProjectType;
        AutoProjectType = projectType;
        try
        {

            if (m_DataSource != null)
                AutoPrint(projectType, projectFile, showFileSelect, printMode, boxType, windowHandle,
                    dialogTitle, showPrintOptions, tempPath);
            else
                SimplePrint(userData, projectType, projectFile, showFileSelect, printMode, boxType,
                    windowHandle, dialogTitle, showPrintOptions, tempPath);
        }
        catch (Exception)
        {
            throw;
        }
        finally
        {
            AutoProjectType = originProjecttype;
        }
    }

    public void Print(object userData, LlProject projectType, string projectFile, bool showFileSelect,
        LlPrintMode printMode, LlBoxType boxType, IWin32Window owner, string dialogTitle,
        bool showPrintOptions, string tempPath)
    {
        Print(userData, projectType, projectFile, showFileSelect, printMode, boxType, owner.Handle, dialogTitle,
            showPrintOptions, tempPath);
    }

    /// <summary>
    /// Prints every row of a view and recurses into child tables. It returns the last
    /// LlPrintFieldsEnd result, so -996 tells the caller another table follows.
    /// </summary>
    private int PrintDataView(DataView view, int Level, int CurrentTableNo, string sPrintBoxInfo)
    {
        // For an empty view, num stays 0 until the footer call below sets it.
        var num = 0;
        if (view.Count != 0)
        {
            // Each root table gets an equal share of the progress bar. For example, with 3 root
            // tables the share is 33, and row 4 of 10 in table 2 shows 33 + round(0.4 × 33) = 46.
            var num2 = Convert.ToInt32(100 / Core.LlPrintDbGetRootTableCount());
            var count = view.Count;
            var enumerator = view.GetEnumerator();
            // Reset puts the enumerator before the first row, so MoveNext starts with the first
            // row.
            enumerator.Reset();
            var num3 = 0;
            while (enumerator.MoveNext())
            {
                var dataRowView = (DataRowView)enumerator.Current;
                // The row is declared at the caller's level. AdvancedAutoPrint passes 1 when a
                // master row is in use, so detail rows become fields.
                DefineData(dataRowView.Row, Level);
                if (Level == 0)
                {
                    var info = num2 * (CurrentTableNo - 1) +
                               Convert.ToInt32(num3 / (double)count * num2);
                    Core.LlPrintSetBoxText(sPrintBoxInfo, info);
                }

                OnAutoDefineNewLine(new AutoDefineNewLineEventArgs(false));
                // -998 means the page is full. A new page is started and the same row is printed
                // again until it fits.
                for (num = Core.LlPrintFields();
                     num == -998;
                     num = Core.LlPrintFields())
                {
                    OnAutoDefineNewPage(new AutoDefineNewPageEventArgs(false));
                    Core.LlPrint();
                    OnAutoDefineNewLine(new AutoDefineNewLineEventArgs(false));
                }

                // Stops once the page limit chosen in the print options is passed.
                if (Core.LlPrintGetOption(LlPrintOption.Page) > Core.LlPrintGetOption(LlPrintOption.LastPage))
                    break;
                // -996 asks for a child table of the current row. The child view is built through
                // the relation the core names and filtered like the DataViewManager's own view.
                while (num == -996)
                {
                    var dataView = dataRowView.CreateChildView(m_oDataSet.Relations[Core.LlPrintDbGetCurrentTableRelation()]);
                    if (dataView == null)
                        LLException.CheckReturn(-55);
                    if (m_oDataViewManager != null)
                        dataView.RowFilter = m_oDataViewManager.DataViewSettings[dataView.Table.TableName].RowFilter;
                    var sort = Core.LlPrintDbGetCurrentTableSortOrder();
                    if (sort != null && sort.Length != 0)
                        dataView.Sort = sort;
                    // Child rows are printed one level deeper with table number 0, and only level
                    // 0 updates the progress box.
                    num = PrintDataView(dataView, Level + 1, 0, sPrintBoxInfo);
                }

                num3++;
                // num3 also ends the loop if the view yields more rows than were counted at the
                // start.
                if (num3 > count)
                    break;
            }
        }

        // The table footer is repeated on new pages while the core reports the page as full.
        for (num = Core.LlPrintFieldsEnd();
             num == -998;
             num = Core.LlPrintFieldsEnd())
            OnAutoDefineNewPage(new AutoDefineNewPageEventArgs(false));
        return num;
    }

    /// <summary>
    /// Declares detail records. The first pass declares every record and checks whether any record
    /// has children; if one does, per-record printing in the second pass is turned off. Empty views
    /// get a blank row at design time only, so field names still exist.
    /// </summary>
    private void RecursivelyDefineDetailRows(bool isDesignMode, bool asFields,
        ref int progressPercent, LlDataSource DetailSource)
    {
        // flag stays true while no record seen so far has child rows, and it gates the immediate
        // printing in the second pass.
        var flag = true;
        if (DetailSource != null)
        {
            var enumerator = (LlDataSourceEnumerator)DetailSource.GetEnumerator();
            for (var flag2 = enumerator.MoveNext(); flag2; flag2 = enumerator.MoveNext())
            {
                var current = (LlDataRecord)enumerator.Current;
                // A record wrapping a DataView stands for a nested view. A non-empty view is
                // recursed into and skipped here. An empty one is skipped outside design time, and
                // at design time it is replaced by a blank row.
                if (current._Record is DataView)
                    if (((DataView)current._Record).Count == 0)
                    {
                        if (!isDesignMode)
                            continue;
                        current = new LlDataRecord(((DataView)current._Record).Table.NewRow());
                    }
                    else
                    {
                        RecursivelyDefineDetailRows(isDesignMode, asFields, ref progressPercent,
                            new LlDataSource(current._Record));
                        continue;
                    }

                // Records are declared as fields here whatever asFields says.
                DefineRecord(isDesignMode, true, current, ref progressPercent);
                if (!flag) continue;
                var childRows = current.GetChildRows();
                if (childRows != null && childRows.GetEnumerator().MoveNext())
                    flag = false;
            }

            // The second pass starts a fresh enumeration of the same source.
            enumerator = (LlDataSourceEnumerator)DetailSource.GetEnumerator();
            var hasNext = enumerator.MoveNext();
            while (hasNext)
            {
                var current = (LlDataRecord)enumerator.Current;
                if (current._Record is DataView && ((DataView)current._Record).Count == 0)
                    current = new LlDataRecord(((DataView)current._Record).Table.NewRow());
                // A record's children are declared before the record itself, so the record's own
                // values are the last ones set before printing.
                var childRows = current.GetChildRows();
                if (childRows != null)
                    RecursivelyDefineDetailRows(isDesignMode, asFields, ref progressPercent, childRows);
                DefineRecord(isDesignMode, true, current, ref progressPercent);
                hasNext = enumerator.MoveNext();
                // Outside design time, each record except the last is printed right away while the
                // data is flat. The last record is left to the caller's LlPrintFields.
                if (!isDesignMode)
                    if (hasNext)
                        if (flag)
                            while (Core.LlPrintFields() == -998)
                            {
                                OnAutoDefineNewPage(new AutoDefineNewPageEventArgs(isDesignMode));
                                Core.LlPrint();
                            }
            }
        }
    }

    /// <summary>
    /// This sets the IUnknownRef option to 0, the same first step UpdateLLXBase takes.
    /// </summary>
    protected internal void RemoveLLXBase()
    {
        Core.LlSetOption(LlOption.IUnknownRef, 0);
    }

    /// <summary>
    /// Both binding properties are set together, and nothing is checked until a print or design
    /// run.
    /// </summary>
    public virtual void SetDataBinding(object dataSource, string dataMember)
    {
        DataSource = dataSource;
        DataMember = dataMember;
    }

    /// <summary>
    /// The export target is set first because every other parameter is sent under that target. Keys
    /// with empty names, and values that are not strings, are skipped.
    /// </summary>
    protected void SetExportOptions()
    {
        var val = string.Empty;
        // Without an Export.Target entry, val stays empty, and every other parameter is sent under
        // an empty target name.
        if (ExportOptions.Contains("Export.Target"))
        {
            val = ExportOptions["Export.Target"].ToString();
            Core.LlPrintSetOptionString(LlPrintOptionString.ExportTarget, val);
        }

        foreach (string item in ExportOptions.Keys)
        {
            var item2 = ExportOptions[item] as string;
            if (item2 != null && item != null && item.Length != 0 && item != "Export.Target")
                Core.LlXSetParameter(LlExtensionType.Export, val, item, item2);
        }

        var isWebApp = IsRunningInWebApp();
        if (isWebApp && val != "PRV")
            Core.LlXSetParameter(LlExtensionType.Export, val, "Export.Quiet", "1");
        if (isWebApp && val != "PRV")
            Core.LlXSetParameter(LlExtensionType.Export, val,
                "Export.SignResult", "0");
    }

    /// <summary>
    /// Designs without a data source. Variables are declared before fields, and both are cleared
    /// first, so the designer sees only what the handlers define now.
    /// </summary>
    protected virtual void SimpleDesign(object userData, IntPtr windowHandle, string designerTitle,
        LlProject projectType, string projectFile, bool showFileSelect)
    {
        if (IsRunningInWebApp())
            throw new LL_NoWebDesigner_Exception(
                "The Designer is not available in web applications. Make sure to deploy predefined projects or a Winforms application for design.");
        var originalProjectType = projectType;
        var progressPercent = 0;
        var lastRecord = false;
        // A null title falls back to the category text "Designer".
        if (designerTitle == null)
            designerTitle = CategoryDesigner;
        if (showFileSelect)
            Core.LlSelectFileDlgTitleEx(windowHandle, designerTitle, projectType,
                ref projectFile);
        // Modifier bits are dropped so only the base type reaches the core; WideProject is
        // restored below from the original value.
        if (((int)projectType & ProjectTypeMask) == (int)LlProject.Label)
            projectType = LlProject.Label;
        else if (((int)projectType & ProjectTypeMask) == (int)LlProject.Card)
            projectType = LlProject.Card;
        else if (((int)projectType & ProjectTypeMask) == (int)LlProject.List)
            projectType = LlProject.List;
        // For example, List | WideProject | AppendNew becomes List | WideProject: the mask keeps
        // List, WideProject is added back and AppendNew is dropped.
        if ((originalProjectType & LlProject.WideProject) == LlProject.WideProject)
            projectType |= LlProject.WideProject;
        ChartFields.Clear();
        Variables.Clear();
        var eventArgs = new DefineElementsEventArgs(userData, true, progressPercent, lastRecord, false);
        // The variables call's ProgressPercent and IsLastRecord are carried into the fields call.
        if (IsAutoDefineMode)
            OnAutoDefineVariables(eventArgs);
        else
            OnDefineVariables(eventArgs);
        progressPercent = eventArgs.ProgressPercent;
        lastRecord = eventArgs.IsLastRecord;
        Fields.Clear();
        eventArgs = new DefineElementsEventArgs(userData, true, progressPercent, lastRecord, false);
        if (IsAutoDefineMode)
            OnAutoDefineFields(eventArgs);
        else
            OnDefineFields(eventArgs);
        progressPercent = eventArgs.ProgressPercent;
        lastRecord = eventArgs.IsLastRecord;
        // The designer opens only after both declaration calls, with the normalized project type
        // and the file chosen in the dialog.
        Core.LlDefineLayout(windowHandle, designerTitle, projectType, projectFile);
    }

    /// <summary>
    /// Prints without a data source, with data supplied by the Define events. Labels and cards
    /// print one record per LlPrint. Lists loop over records with LlPrintFields. The auto-multipage
    /// and delayed-header options are forced on during a list print and restored afterwards.
    /// </summary>
    protected virtual void SimplePrint(object userData, LlProject projectType, string projectFile, bool showFileSelect,
        LlPrintMode printMode, LlBoxType boxType, IntPtr windowHandle, string dialogTitle, bool showPrintOptions,
        string tempPath)
    {
        // flag is true while the last LlPrintFields reported a full page. It is cleared again
        // before the loops repeat.
        var flag = false;
        var resetProjectState = false;
        // The progress value starts at -1, which the box-text code treats as nothing to show.
        var progressPercent = -1;
        var lastRecord = false;
        // flag2 decides whether the preview window is shown and its files deleted after printing.
        // The options dialog may change it.
        var flag2 = printMode == LlPrintMode.Preview;
        var boxText = string.Empty;
        // The original option values are saved so they can be restored after LlPrintEnd.
        var flag3 = Core.LlGetOption(LlOption.AutoMultipage) == 1;
        var flag4 = Core.LlGetOption(LlOption.DelayTableHeader) == 1;
        var printCount = 0;
        var count = 0;
        // With a DataTable or DataView the row count drives the progress bar. Otherwise the
        // handler's ProgressPercent is used.
        if (IsAutoDefineMode && AdvancedDataBinding)
            if (DataSource is DataTable table)
                count = table.Rows.Count;
            else if (DataSource is DataView view) count = view.Count;
        if (printMode == LlPrintMode.PreviewControl)
        {
            var control = PreviewControl as PrintPreviewControl;
            if (control != null)
            {
                if (control.Document is not null)
                    control.Document.Dispose();
            }
            else
            {
                var isControl = PreviewControl as ListLabelPreviewControl;
                if (isControl != null)
                    isControl.FileName = string.Empty;
            }
        }

        if (showFileSelect && !IsRunningInWebApp())
            Core.LlSelectFileDlgTitleEx(windowHandle, dialogTitle, projectType,
                ref projectFile);
        // Only the base project type is passed to the print job below.
        if (((int)projectType & ProjectTypeMask) == (int)LlProject.Label)
            projectType = LlProject.Label;
        else if (((int)projectType & ProjectTypeMask) == (int)LlProject.Card)
            projectType = LlProject.Card;
        else if (((int)projectType & ProjectTypeMask) == (int)LlProject.List)
            projectType = LlProject.List;
        // FileNamePendingPrint gets the file actually chosen in the dialog.
        Core.FileNamePendingPrint = projectFile;
        // flag5 marks label and card projects. They print one record per LlPrint and declare no
        // fields.
        var flag5 = projectType == LlProject.Label || projectType == LlProject.Card;
        ChartFields.Clear();
        Variables.Clear();
        // The declaration call with the design flag set lets handlers define every name before the
        // job starts.
        var eventArgs = new DefineElementsEventArgs(userData, true, progressPercent, lastRecord, false);
        if (IsAutoDefineMode)
            OnAutoDefineVariables(eventArgs);
        else
            OnDefineVariables(eventArgs);
        progressPercent = eventArgs.ProgressPercent;
        if (!flag5)
        {
            Fields.Clear();
            eventArgs = new DefineElementsEventArgs(userData, true, progressPercent, lastRecord, false);
            if (IsAutoDefineMode)
                OnAutoDefineFields(eventArgs);
            else
                OnDefineFields(eventArgs);
            progressPercent = eventArgs.ProgressPercent;
        }

        if (IsRunningInWebApp())
        {
            if (projectFile == string.Empty)
                throw new LL_CfgNotFound_Exception(
                    "Make sure to set the AutoDesignerFile property to the project of your choice!");
            boxType = LlBoxType.None;
        }

        Core.LlPrintWithBoxStart(projectType, projectFile, printMode, boxType, windowHandle,
            dialogTitle);
        var defaultCopies = 1;
        if (IsRunningInWebApp() && ExportOptions.Count == 0 && DefinePrintOptions == null)
            throw new
                LL_NoDestination_Exception("No destination error - make sure to add \"Export.File\", \"Export.Target\" and \"Export.Path\" to the ExportOptions enumeration!");
        if (printMode == LlPrintMode.Export)
            SetExportOptions();
        OnDefinePrintOptions(EventArgs.Empty);
        if (showPrintOptions && !IsRunningInWebApp())
        {
            // For labels and cards, copies are asked for in the dialog but printed by repeating
            // LlPrint. The native copy count is then set back to 1 so pages are not multiplied
            // twice.
            if (flag5)
                Core.LlPrintSetOption(LlPrintOption.Copies, defaultCopies);
            else
                Core.LlPrintSetOption(LlPrintOption.PrintDlgOnlyPrinterCopies, 1);
            Core.LlPrintOptionsDialog(windowHandle, dialogTitle);
            Core.LlPrintSetOption(LlPrintOption.Page, 1);
            if (printMode != LlPrintMode.PreviewControl)
                flag2 = Core.LlPrintGetOption(LlPrintOption.PrintDlgDest) == 2;
            if (flag5)
            {
                defaultCopies = Core.LlPrintGetOption(LlPrintOption.Copies);
                Core.LlPrintSetOption(LlPrintOption.Copies, 1);
            }
            else if (Core.LlPrintGetOption(LlPrintOption.CopiesSupported) == 0)
            {
                // When CopiesSupported reads 0, the native copy count is set to 1.
                Core.LlPrintSetOption(LlPrintOption.Copies, 1);
            }
        }

        // boxText2 stays null, so the progress text passed to the box in this method is always
        // null.
        string boxText2 = null;
        if (flag2 || printMode == LlPrintMode.PreviewControl)
        {
            // boxText holds the project file name used later for preview display and file
            // deletion.
            boxText = projectFile;
            Core.LlPreviewSetTempPath(tempPath);
        }

        if (flag5)
        {
            // Each pass declares one record as variables, updates the progress box and prints that
            // record. The loop ends after the record for which the handler set IsLastRecord.
            while (!lastRecord)
            {
                eventArgs = new DefineElementsEventArgs(userData, false, progressPercent, lastRecord, false);
                if (IsAutoDefineMode)
                    OnAutoDefineVariables(eventArgs);
                else
                    OnDefineVariables(eventArgs);
                printCount++;
                // For example, 30 of 120 rows shows 25%.
                if (IsAutoDefineMode && AdvancedDataBinding && count > 0)
                    progressPercent = Convert.ToInt32((double)printCount / count * 100.0);
                else
                    progressPercent = eventArgs.ProgressPercent;
                lastRecord = eventArgs.IsLastRecord;
                // Negative progress is passed as -1 and nothing is shown. Values above 100 are
                // capped at 100.
                if (progressPercent < 0)
                {
                    progressPercent = -1;
                }
                else if (progressPercent > 100)
                {
                    progressPercent = 100;
                    Core.LlPrintSetBoxText(boxText2, progressPercent);
                }
                else
                {
                    Core.LlPrintSetBoxText(boxText2, progressPercent);
                }

                // Each record is printed defaultCopies times. LlPrint is repeated until it reports
                // success.
                for (var num = defaultCopies; num > 0; num--)
                    while (!Core.LlPrint())
                    {
                    }
            }
        }
        else
        {
            var flag6 = false;
            // These two options are forced on for the list loop. The values saved at the start are
            // written back after LlPrintEnd.
            Core.LlSetOption(LlOption.AutoMultipage, 1);
            Core.LlSetOption(LlOption.DelayTableHeader, 1);
            // flag6 means the last record did not fit and must be printed again on a new page
            // without being defined again. The outer loop starts the new page; the inner loop
            // prints records.
            while (flag6 && lastRecord && !flag || !lastRecord && !flag)
            {
                if (!flag6)
                {
                    eventArgs = new DefineElementsEventArgs(userData, false, progressPercent, lastRecord, false);
                    if (IsAutoDefineMode)
                        OnAutoDefineVariables(eventArgs);
                    else
                        OnDefineVariables(eventArgs);
                    progressPercent = eventArgs.ProgressPercent;
                    lastRecord = eventArgs.IsLastRecord;
                }

                // flag is cleared before the new page, so the inner loop can run again.
                flag = false;
                try
                {
                    while (!Core.LlPrint())
                    {
                    }
                }
                catch (LL_CannotCreateTempFile_Exception)
                {
                    throw new
                        LL_CannotCreateTempFile_Exception(
                            "No sufficient rights to create a file. When printing to export, make sure you have assigned sufficient rights to Export.Path and Export.File");
                }

                // The inner loop runs once per record while records remain, and once more for a
                // last record still pending after a page break.
                while (flag6 && lastRecord && !flag || !lastRecord && !flag)
                {
                    if (!flag6)
                    {
                        eventArgs = new DefineElementsEventArgs(userData, false, progressPercent, lastRecord,
                            resetProjectState);
                        if (IsAutoDefineMode)
                            OnAutoDefineFields(eventArgs);
                        else
                            OnDefineFields(eventArgs);
                        // This is the same progress rule as in the label loop. With a bound
                        // DataTable or DataView it is the share of rows printed so far; otherwise
                        // it is the handler's value.
                        printCount++;
                        if (IsAutoDefineMode && AdvancedDataBinding && count > 0)
                            progressPercent = Convert.ToInt32((double)printCount / count * 100.0);
                        else
                            progressPercent = eventArgs.ProgressPercent;
                        lastRecord = eventArgs.IsLastRecord;
                        resetProjectState = eventArgs.ResetProjectState;
                    }

                    if (progressPercent < 0)
                    {
                        progressPercent = -1;
                    }
                    else if (progressPercent > 100)
                    {
                        progressPercent = 100;
                        Core.LlPrintSetBoxText(boxText2, progressPercent);
                    }
                    else
                    {
                        Core.LlPrintSetBoxText(boxText2, progressPercent);
                    }

                    // -998 means the page is full. The same record is kept (flag6) and the inner
                    // loop is left so LlPrint starts a new page.
                    flag = Core.LlPrintFields() == -998;
                    if (!flag6)
                        try
                        {
                            // A chart row is declared only for a newly defined record, so a record
                            // printed again after a page break is not counted twice. Chart errors
                            // are ignored.
                            if (UseChartFields)
                                Core.LlPrintDeclareChartRow(LlDeclareChartRow.NextRow);
                        }
                        catch
                        {
                        }

                    if (flag)
                    {
                        flag6 = true;
                        flag = false;
                        break;
                    }

                    // Once a record has fit, flag6 is cleared, so the next pass defines a new
                    // record.
                    flag6 = false;
                    // A handler that sets ResetProjectState ends the current part: the footer is
                    // flushed, the state is reset and new variables are declared before the next
                    // record.
                    if (resetProjectState && !lastRecord)
                    {
                        while (Core.LlPrintFieldsEnd() == -998)
                        {
                        }

                        Core.LlPrintResetProjectState();
                        eventArgs = new DefineElementsEventArgs(userData, false, progressPercent, lastRecord, false);
                        if (IsAutoDefineMode)
                            OnAutoDefineVariables(eventArgs);
                        else
                            OnDefineVariables(eventArgs);
                        while (!Core.LlPrint())
                        {
                        }

                        resetProjectState = false;
                    }
                }
            }

            // Table footers are repeated while the page is full.
            while (Core.LlPrintFieldsEnd() == -998)
            {
            }
        }

        // The job ends before the saved options are restored and before the preview is displayed.
        Core.LlPrintEnd();
        Core.LlSetOption(LlOption.AutoMultipage, flag3 ? 1 : 0);
        Core.LlSetOption(LlOption.DelayTableHeader, flag4 ? 1 : 0);
        if (flag2)
        {
            Core.LlPreviewDisplay(boxText, tempPath, windowHandle);
            Core.LlPreviewDeleteFiles(boxText, tempPath);
        }

        if (printMode == LlPrintMode.PreviewControl)
        {
            // For example, project "report.lst" with tempPath "tmp" gives "tmp\report.ll". With an
            // empty tempPath the ".ll" file sits beside the project.
            var result = Path.ChangeExtension(projectFile, ".ll");
            if (tempPath != string.Empty)
            {
                var file = Path.GetFileName(result);
                result = Path.Combine(tempPath, file);
            }

            if (PreviewControl != null)
            {
                var document = PreviewControl as PrintPreviewControl;
                if (document != null)
                    document.Document = new ListLabelDocument(new PreviewFile(result, true));
                var preview = PreviewControl as PrintPreviewDialog;
                if (preview != null)
                    preview.Document = new ListLabelDocument(new PreviewFile(result, true));
                var doc = PreviewControl as ListLabelDocument;
                if (doc != null)
                    doc.PreviewFile = new PreviewFile(result, true);
                var preview1 = PreviewControl as ListLabelPreviewControl;
                if (preview1 != null)
                    preview1.FileName = result;
            }
        }
    }

    /// <summary>
    /// This component's COM identity is registered with the core only when designer functions or
    /// objects exist. Otherwise the reference stays 0.
    /// </summary>
    protected internal void UpdateLLXBase()
    {
        Core.LlSetOption(LlOption.IUnknownRef, 0);
        if (DesignerFunctions.Count != 0 || DesignerObjects.Count != 0)
        {
            // The pointer is handed over as the option value, and the reference taken by
            // GetIUnknownForObject is released right after.
            var iunknownForObject = Marshal.GetIUnknownForObject(this);
            Core.LlSetOption(LlOption.IUnknownRef, (int)iunknownForObject);
            Marshal.Release(iunknownForObject);
        }
    }

    /// <summary>
    /// Combines the dialog style settings into one flags value for the core. Mode 12 shows the
    /// dialog before preview (1), mode 13 shows it on the printer screen (2), and any other mode is
    /// passed through as its own base flags with preview display set to 0.
    /// </summary>
    protected void UpdateDlgboxMode()
    {
        const int onpreviewScreen = 1;
        const int onPrinterScreen = 2;
        var topreview = onPrinterScreen;
        var flags = 10;
        switch (m_DialogMode)
        {
            case (LlDialogMode)12:
                topreview = onpreviewScreen;
                break;
            case (LlDialogMode)13:
                topreview = onPrinterScreen;
                break;
            default:
                topreview = 0;
                flags = (int)m_DialogMode;
                break;
        }

        // The frame, 3D-text and button values are OR'd in as bit flags, so they must occupy
        // separate bits.
        flags = flags | (int)m_DialogFrame | (int)m_Dialog3DText | (int)m_DialogButtons;
        Core.LlSetDlgboxMode(flags);
        Core.LlSetOption(LlOption.DisplayDialogForPreview, topreview);
    }

    /// <summary>
    /// Compares only the low four bits, so modifier flags such as AppendNew or WideProject do not
    /// affect the check.
    /// </summary>
    private bool VerifyProjectType(LlProject projectFlag, LlProject projectFlagToCheck)
    {
        return ((int)projectFlag & ProjectTypeMask) == (int)projectFlagToCheck;
    }

    /// <summary>
    /// Option-backed properties like this one keep nothing locally. The getter reads the native
    /// option and compares it with 1, and the setter sends 1 or 0, so they need a created core. The
    /// Language setter re-applies them after reopening the job.
    /// </summary>
    [Description("If true, variables are also displayed in field select dialogs.")]
    [LlCategory("Designer")]
    [DefaultValue(false)]
    public bool AddVarsToFields
    {
        get => Core.LlGetOption(LlOption.AddVarsToFields) == 1;
        set => Core.LlSetOption(LlOption.AddVarsToFields, Convert.ToInt32(value));
    }

    /// <summary>
    /// Reading this value chooses between the advanced DataSet and List&lt;T&gt; paths and the
    /// generic record enumeration.
    /// </summary>
    [DefaultValue(true)]
    [LlCategory("Data")]
    [Browsable(false)]
    [Description("Can be used to enable the legacy databinding mode. Compatibility option only.")]
    public bool AdvancedDataBinding
    {
        get => m_bAdvancedDataBinding;
        set => m_bAdvancedDataBinding = value;
    }

    [LlCategory("Data")]
    [Description("Sets the progress box type for the databound mode.")]
    [DefaultValue(LlBoxType.StandardAbort)]
    public LlBoxType AutoBoxType
    {
        get => m_AutoBoxType;
        set => m_AutoBoxType = value;
    }

    [LlCategory("Data")]
    [Description("Filename of the List & Label project file.")]
    public string AutoDesignerFile
    {
        get => m_AutoDesignerFile;
        set => m_AutoDesignerFile = value;
    }

    [Description("Sets the print destination for the databound mode.")]
    [LlCategory("Data")]
    [DefaultValue(LlPrintMode.Preview)]
    public LlPrintMode AutoDestination
    {
        get => m_AutoDestination;
        set => m_AutoDestination = value;
    }

    [Description("Sets the title for the printoptions dialog in databound mode.")]
    [LlCategory("Data")]
    [DefaultValue("")]
    public string AutoDialogTitle
    {
        get => m_AutoDialogTitle;
        set => m_AutoDialogTitle = value;
    }

    [Description("Determines if it is allowed to create a new project file in databound mode.")]
    [DefaultValue(true)]
    [LlCategory("Data")]
    public bool AutoFileAlsoNew
    {
        get => m_AutoFileAlsoNew;
        set => m_AutoFileAlsoNew = value;
    }

    /// <summary>
    /// None declares only master rows, AsFields declares master and detail rows as fields, and
    /// AsVariables makes each master row a report part with variables. The advanced DataSet paths
    /// are taken only when the value is not None.
    /// </summary>
    [LlCategory("Data")]
    [DefaultValue(LlAutoMasterMode.AsFields)]
    [Description("Sets the \"mode\" for the Master/Detail - print.")]
    public LlAutoMasterMode AutoMasterMode
    {
        get => m_AutoMasterMode;
        set => m_AutoMasterMode = value;
    }

    /// <summary>
    /// SimplePrint forces this on for list printing and restores the saved value afterwards.
    /// </summary>
    [Description(
        "Page breaks are handled automatically by List & Label. The user is still informed about page breaks.")]
    [LlCategory("Print")]
    [DefaultValue(true)]
    public bool AutoMultipage
    {
        get => Core.LlGetOption(LlOption.AutoMultipage) == 1;
        set => Core.LlSetOption(LlOption.AutoMultipage, Convert.ToInt32(value));
    }

    [DefaultValue(LlProject.List)]
    [Description("List & Label project type, for the databound mode.")]
    [LlCategory("Data")]
    public LlProject AutoProjectType
    {
        // The setter keeps only the base type. AppendNew is turned into AutoFileAlsoNew = true
        // before it is masked away, so reading the property never returns a modifier bit. A value
        // whose low bits match no known type is stored unchanged.
        get => m_AutoProjectType;
        set
        {
            m_AutoProjectType = value;
            // For example, assigning Card | AppendNew stores Card and sets AutoFileAlsoNew to
            // true.
            if ((value & LlProject.AppendNew) == LlProject.AppendNew)
                AutoFileAlsoNew = true;
            if (((int)value & ProjectTypeMask) == (int)LlProject.Label)
            {
                m_AutoProjectType = LlProject.Label;
            }
            else if (((int)value & ProjectTypeMask) == (int)LlProject.Card)
            {
                m_AutoProjectType = LlProject.Card;
            }
            else if (((int)value & ProjectTypeMask) == (int)LlProject.List)
            {
                m_AutoProjectType = LlProject.List;
            }
        }
    }

    [LlCategory("Data")]
    [DefaultValue(true)]
    [Description("Determines if the the print-options dialog should be displayed in databound mode.")]
    public bool AutoShowPrintOptions
    {
        get => m_AutoShowPrintOptions;
        set => m_AutoShowPrintOptions = value;
    }

    [LlCategory("Data")]
    [Description("Determines if a file selection dialog should be displayed in databound mode.")]
    [DefaultValue(true)]
    public bool AutoShowSelectFile
    {
        get => m_AutoShowSelectFile;
        set => m_AutoShowSelectFile = value;
    }

    /// <summary>
    /// The chart fields are cleared before every variable declaration in SimpleDesign, SimplePrint
    /// and DefineBoundData.
    /// </summary>
    [Description("Access and add chart fields")]
    [Browsable(false)]
    public ChartFieldCollection ChartFields => m_ChartFields;

    [LlCategory("Preview")]
    [DefaultValue(false)]
    [Description("The preview files are stored in a compressed format.")]
    public bool CompressStorage
    {
        get => Core.LlGetOption(LlOption.CompressStorage) == 1;
        set => Core.LlSetOption(LlOption.CompressStorage, Convert.ToInt32(value));
    }

    [LlCategory("Print")]
    [DefaultValue(false)]
    [Description(
        "CR-LF combinations in field and variable contents are changed to LF. This setting prevents doubled line feeds.")]
    public bool ConvertCRLF
    {
        get => Core.LlGetOption(LlOption.ConvertCRLF) == 1;
        set => Core.LlSetOption(LlOption.ConvertCRLF, Convert.ToInt32(value));
    }

    /// <summary>
    /// This is null until Init runs, and every option-backed property dereferences it.
    /// </summary>
    [Description("Access to the internal List & Label core methods.")]
    [Browsable(false)]
    public LlCore Core => m_Core;

    [DefaultValue(true)]
    [LlCategory("Designer")]
    [Description(
        "If this property is set to TRUE, informations about the creation are being added to the project file. This information contains e.g. the date and List & Label DLL version info.")]
    public bool CreateInfo
    {
        get => Core.LlGetOption(LlOption.SetCreationInfo) == 1;
        set => Core.LlSetOption(LlOption.SetCreationInfo, Convert.ToInt32(value));
    }

    /// <summary>
    /// An empty value means there is no root table: PassDataStructure declares all tables flat, and
    /// AdvancedAutoPrint has no master rows.
    /// </summary>
    [Description("The DataMember (TableName) used for DataBinding.")]
    [LlCategory("Data")]
    [DefaultValue("")]
    public string DataMember
    {
        get => m_DataMember;
        set => m_DataMember = value;
    }

    /// <summary>
    /// The shown paths handle DataSet, DataViewManager, List&lt;T&gt; and a BindingSource of exact
    /// type. Any other value goes to LlDataSource in the generic path.
    /// </summary>
    [DefaultValue(null)]
    [AttributeProvider(typeof(IListSource))]
    [LlCategory("Data")]
    [Description("The DataSet used for DataBinding.")]
    public object DataSource
    {
        get => m_DataSource;
        set => m_DataSource = value;
    }

    [Description(
        "Sets the debug mode. You may link multiple options like \"LlDebug.Enabled | LlDebug.LogToFile\".")]
    [DefaultValue(LlDebug.None)]
    [LlCategory("Configurations")]
    public LlDebug Debug
    {
        get => m_Debug;
        // The core is told first. The field keeps the value so the Language setter can apply it
        // again after reopening the job.
        set
        {
            Core.LlSetDebug(value);
            m_Debug = value;
        }
    }

    [Browsable(false)]
    [Description("Sets the log file's path if log to file is enabled (Debug = LlDebug.Enabled | LlDebug.LogToFile.")]
    [LlCategory("Configurations")]
    public string DebugLogFilePath
    {
        // Any exception from the core read is caught, and null is returned instead.
        get
        {
            try
            {
                return Core.LlGetOptionString(LlOptionString.LogFilePath);
            }
            catch
            {
                return null;
            }
        }
        // A null path is sent to the core as an empty string.
        set
        {
            var val = value != null ? value : string.Empty;
            Core.LlSetOptionString(LlOptionString.LogFilePath, val);
        }
    }

    [Description(
        "If this property is set to TRUE the header of a table will only be printed if data for the table is supplied.")]
    [DefaultValue(true)]
    [LlCategory("Designer")]
    public bool DelayTableHeader
    {
        get => Core.LlGetOption(LlOption.DelayTableHeader) == 1;
        set => Core.LlSetOption(LlOption.DelayTableHeader, Convert.ToInt32(value));
    }

    [Description("Allows to add custom designer funtions.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [LlCategory("Designer")]
    public DesignerFunctionCollection DesignerFunctions => m_DesignerFunctions;

    [Description("Allows to add custom designer objects.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [LlCategory("Designer")]
    public DesignerObjectCollection DesignerObjects => m_DesignerObjects;

    /// <summary>
    /// Each dialog style setter stores the value and immediately recomputes and resends the
    /// combined dialog flags.
    /// </summary>
    [Description("Determines whether button texts are displayed in 3D-style or not.")]
    [LlCategory("Designer")]
    [DefaultValue(LlDialog3DText.Plain)]
    public LlDialog3DText Dialog3DText
    {
        get => m_Dialog3DText;
        set
        {
            m_Dialog3DText = value;
            UpdateDlgboxMode();
        }
    }

    [DefaultValue(LlDialogBitmapButton.MapilBitmap2)]
    [Description("Determines whether button are displayed with bitmaps or not.")]
    [LlCategory("Designer")]
    public LlDialogBitmapButton DialogButtons
    {
        get => m_DialogButtons;
        set
        {
            m_DialogButtons = value;
            UpdateDlgboxMode();
        }
    }

    [DefaultValue(LlDialogFrame.Standard)]
    [LlCategory("Designer")]
    [Description("Sets different frame styles for List & Label dialogs.")]
    public LlDialogFrame DialogFrame
    {
        get => m_DialogFrame;
        set
        {
            m_DialogFrame = value;
            UpdateDlgboxMode();
        }
    }

    [DefaultValue((LlDialogMode)OBJ_ENHMETAFILE)]
    [LlCategory("Designer")]
    [Description(" Sets the dialog box style for List & Label.")]
    public LlDialogMode DialogMode
    {
        get => m_DialogMode;
        set
        {
            m_DialogMode = value;
            UpdateDlgboxMode();
        }
    }

    [LlCategory("Print")]
    [Description(
        "Sets the resolution for the temporary metafile, which is created during print to preview, printer or file, to 1/n mm.")]
    [DefaultValue(0)]
    public int EMFResolution
    {
        get => Core.LlGetOption(LlOption.EMFResolution);
        set => Core.LlSetOption(LlOption.EMFResolution, value);
    }

    /// <summary>
    /// This only stores the flag and does not register or remove the callback. The Language setter
    /// reads it when it reopens the job, and Dispose reads it to decide whether to detach the
    /// callback.
    /// </summary>
    [Description("Allows to disable the List & Label callbacks/ events for performance purposes.")]
    [DefaultValue(true)]
    [LlCategory("Configurations")]
    public bool EnableCallbacks
    {
        get => m_EnableCallbacks;
        set => m_EnableCallbacks = value;
    }

    /// <summary>
    /// SetExportOptions reads this table only when printing to Export.
    /// </summary>
    [LlCategory("Data")]
    [Description("Export options hashtable.")]
    [Browsable(false)]
    public Hashtable ExportOptions => m_ExportOptions;

    [DefaultValue(164)]
    [Description(
        "Sets the code of the character that is used to divide an expression in multiple lines in the expression wizard. This value might have to be set when using List & Label in foreign languages or character sets.")]
    [LlCategory("Representation Codes")]
    public int ExpressionSeparator
    {
        get => Core.LlGetOption(LlOption.ExprSepRepresentationCode);
        set => Core.LlSetOption(LlOption.ExprSepRepresentationCode, value);
    }

    [Browsable(false)]
    [Description("Access and add fields")]
    public FieldCollection Fields => m_Fields;

    [Description("Determines whether to show help buttons or not.")]
    [DefaultValue(true)]
    [LlCategory("Designer")]
    public bool HelpAvailable
    {
        get => Core.LlGetOption(LlOption.HelpAvailable) == 1;
        set => Core.LlSetOption(LlOption.HelpAvailable, Convert.ToInt32(value));
    }

    [DefaultValue(false)]
    [LlCategory("Print")]
    [Description("When using fonts with extreme descent the descent is added to the line height.")]
    public bool IncludeFontDescent
    {
        get => Core.LlGetOption(LlOption.IncludeFontDescent) == 1;
        set => Core.LlSetOption(LlOption.IncludeFontDescent, Convert.ToInt32(value));
    }

    [DefaultValue(false)]
    [Description(
        "When using justified text the spacing between the individual characters can be varied. This yields a more harmonic justification.")]
    [LlCategory("Print")]
    public bool InterCharSpacing
    {
        get => Core.LlGetOption(LlOption.InterCharSpacing) == 1;
        set => Core.LlSetOption(LlOption.InterCharSpacing, Convert.ToInt32(value));
    }

    [Localizable(true)]
    [Description("Sets the language for the configuration dialogs.")]
    [LlCategory("Designer")]
    [DefaultValue(LlLanguage.Default)]
    public LlLanguage Language
    {
        // Changing the language closes and reopens the native job. All native options are
        // snapshotted first and written back afterwards, because a fresh job starts with default
        // values.
        get => m_Language;
        set
        {
            m_Language = value;
            // Handle -1 means no job is open yet. In that case nothing is closed and the snapshot
            // is not restored, because its getters read a job that does not exist.
            var initialized = !(Core.Handle == -1);
            var licensingInfo = LicensingInfo;
            var projectPassword = ProjectPassword;
            var helpAvailable = HelpAvailable;
            var autoMultipage = AutoMultipage;
            var spaceOptimization = SpaceOptimization;
            var varsCaseSensitive = VarsCaseSensitive;
            var xlatVarNames = XlatVarNames;
            var noPrintJobSupervision = NoPrintJobSupervision;
            var createInfo = CreateInfo;
            var addVarsToFields = AddVarsToFields;
            var convertCRLF = ConvertCRLF;
            var delayTableHeader = DelayTableHeader;
            var eMFResolution = EMFResolution;
            var multipleTableLines = MultipleTableLines;
            var newExpressions = NewExpressions;
            var noNoTableCheck = NoNoTableCheck;
            var noParameterCheck = NoParameterCheck;
            var ofnDialogExplorer = OfnDialogExplorer;
            var sortVariables = SortVariables;
            var storageSystem = StorageSystem;
            var supportPageBreak = SupportPageBreak;
            var tableColoring = TableColoring;
            var useBarcodeSizes = UseBarcodeSizes;
            var useHostprinter = UseHostprinter;
            var interCharSpacing = InterCharSpacing;
            var includeFontDescent = IncludeFontDescent;
            var useChartFields = UseChartFields;
            var enableCallbacks = EnableCallbacks;
            var dialog3dText = Dialog3DText;
            var compressStorage = CompressStorage;
            var previewZoom = PreviewZoom;
            var tabStops = TabStops;
            var dialogButtons = DialogButtons;
            var dialogFrame = DialogFrame;
            var dialogMode = DialogMode;
            // The old job is closed only if one was open, and the callback is detached before the
            // close.
            if (initialized)
            {
                if (m_EnableCallbacks)
                    Core.LlSetNotificationCallback(null);
                Core.LlJobClose();
            }

            // MaxRTFVersion has to be set between closing and reopening the job, because it only
            // takes effect when the job is opened. This is why the MaxRTFVersion setter reassigns
            // Language.
            Core.LlSetOption(LlOption.MaxRTFVersion, m_MaxRTFVersion);
            // Language now returns the value stored above, so the job opens with the new language.
            Core.LlJobOpen((int)Language);
            if (initialized)
            {
                LicensingInfo = licensingInfo;
                ProjectPassword = projectPassword;
                HelpAvailable = helpAvailable;
                AutoMultipage = autoMultipage;
                SpaceOptimization = spaceOptimization;
                VarsCaseSensitive = varsCaseSensitive;
                XlatVarNames = xlatVarNames;
                CreateInfo = createInfo;
                AddVarsToFields = addVarsToFields;
                ConvertCRLF = convertCRLF;
                DelayTableHeader = delayTableHeader;
                EMFResolution = eMFResolution;
                MultipleTableLines = multipleTableLines;
                NewExpressions = newExpressions;
                NoNoTableCheck = noNoTableCheck;
                NoParameterCheck = noParameterCheck;
                OfnDialogExplorer = ofnDialogExplorer;
                SortVariables = sortVariables;
                StorageSystem = storageSystem;
                SupportPageBreak = supportPageBreak;
                TableColoring = tableColoring;
                UseBarcodeSizes = useBarcodeSizes;
                UseHostprinter = useHostprinter;
                InterCharSpacing = interCharSpacing;
                IncludeFontDescent = includeFontDescent;
                UseChartFields = useChartFields;
                EnableCallbacks = enableCallbacks;
                Dialog3DText = dialog3dText;
                CompressStorage = compressStorage;
                PreviewZoom = previewZoom;
                TabStops = tabStops;
                DialogButtons = dialogButtons;
                DialogFrame = dialogFrame;
                DialogMode = dialogMode;
                NoPrintJobSupervision = noPrintJobSupervision;
            }

            // Dialog flags and debug mode live in fields, so they are pushed to the new job even
            // when no job was open before.
            UpdateDlgboxMode();
            Core.LlSetDebug(m_Debug);
            if (m_EnableCallbacks)
            {
                // A new job needs the callback registered again. The delegate is kept in m_cb
                // again so it stays alive.
                m_cb = GeneralLlCallback;
                Core.LlSetNotificationCallback(m_cb);
                Core.LlSetOption(LlOption.CallbackMask, int.MaxValue);
            }
        }
    }

    [Browsable(false)]
    public string LastDesignerFile
    {
        get
        {
            // The last designed file is read from the current user's registry key for this process
            // name. A missing key or value throws.
            var name = $"Software\\combit\\CMBTLL\\{Process.GetCurrentProcess().ProcessName}";
            return Registry.CurrentUser.OpenSubKey(name).GetValue("LastFile").ToString();
        }
    }

    /// <summary>
    /// The value goes to the core before it is stored, so a failing core call leaves the stored
    /// value unchanged.
    /// </summary>
    [LlCategory("Configurations")]
    [DefaultValue("")]
    [Browsable(true)]
    [Description("Sets your personal license information. Important: Has to be set before redistribution.")]
    public string LicensingInfo
    {
        get => m_sLicensingInfo;
        set
        {
            Core.LlSetOptionString(LlOptionString.LicensingInfo, value);
            m_sLicensingInfo = value;
        }
    }

    [DefaultValue(3)]
    [Description(
        "Character code of the character that represents a 'line break lock' in the designer. This value might have to be set when using List & Label in foreign languages or character sets.")]
    [LlCategory("Representation Codes")]
    public int LockNextChar
    {
        get => Core.LlGetOption(LlOption.LockNextCharRepresentationCode);
        set => Core.LlSetOption(LlOption.LockNextCharRepresentationCode, value);
    }

    [DefaultValue(0x300)]
    [Description(
        "List & Label uses the Windows RTF control. As there are different versions of this control, List & Label has to know which version to use. With this property you provide the maximum version number for List & Label to use.\nHEX0100: Version 1.0\nHEX0200: Version 2.0\n")]
    [LlCategory("Print")]
    public int MaxRTFVersion
    {
        get => m_MaxRTFVersion;
        set
        {
            m_MaxRTFVersion = value;
            // Assigning Language to itself reopens the job so the new RTF version limit takes
            // effect. All other options survive through the snapshot in the Language setter.
            Language = Language;
        }
    }

    [Description("Determines whether tables can contain multiple line definitions or not.")]
    [LlCategory("Designer")]
    [DefaultValue(true)]
    public bool MultipleTableLines
    {
        get => Core.LlGetOption(LlOption.MultipleTableLines) == 1;
        set => Core.LlSetOption(LlOption.MultipleTableLines, Convert.ToInt32(value));
    }

    [Description("Determines what expression mode is used.")]
    [DefaultValue(LlNewExpressions.MLL10)]
    [LlCategory("Designer")]
    public LlNewExpressions NewExpressions
    {
        get => (LlNewExpressions)Core.LlGetOption(LlOption.NewExpressions);
        set => Core.LlSetOption(LlOption.NewExpressions, (int)value);
    }

    [Description(
        "If a LL_PROJECT_TABLE typed project is loaded, List & Label usually checks for a table and returns an error if there is none. If this option is set to TRUE, the check is ommited.")]
    [LlCategory("Print")]
    [DefaultValue(false)]
    public bool NoNoTableCheck
    {
        get => Core.LlGetOption(LlOption.NoNoTableCheck) == 1;
        set => Core.LlSetOption(LlOption.NoNoTableCheck, Convert.ToInt32(value));
    }

    [Description(
        "List & Label usually checks all function parameters for validity. You may switch off this check by setting this property to TRUE. This can  provide a higher printing speed.")]
    [LlCategory("Print")]
    [DefaultValue(false)]
    public bool NoParameterCheck
    {
        get => Core.LlGetOption(LlOption.NoParameterCheck) == 1;
        set => Core.LlSetOption(LlOption.NoParameterCheck, Convert.ToInt32(value));
    }

    [LlCategory("Print")]
    [Description("Suppress spooler supervision for print out.")]
    [DefaultValue(false)]
    public bool NoPrintJobSupervision
    {
        get => Core.LlGetOption(LlOption.NoPrintJobSupervision) == 1;
        set => Core.LlSetOption(LlOption.NoPrintJobSupervision, Convert.ToInt32(value));
    }

    [Description("Windows 95 file dialogs (explorer style) are used.")]
    [LlCategory("Designer")]
    [DefaultValue(true)]
    public bool OfnDialogExplorer
    {
        get => Core.LlGetOption(LlOption.OFNDialogExplorer) == 1;
        set => Core.LlSetOption(LlOption.OFNDialogExplorer, Convert.ToInt32(value));
    }

    [Description(
        "This option is used to select the representation character for the 'phantom space'. A 'phantom space' is used to mark the position in a word where a line break may occur. This value might have to be set when using List & Label in foreign languages or character sets.")]
    [LlCategory("Representation Codes")]
    [DefaultValue(2)]
    public int PhantomSpace
    {
        get => Core.LlGetOption(LlOption.PhantomSpaceRepresentationCode);
        set => Core.LlSetOption(LlOption.PhantomSpaceRepresentationCode, value);
    }

    [LlCategory("Print")]
    [Description("Set the ListLabelDocument control.")]
    public object PreviewControl
    {
        get => m_PreviewControl;
        set => m_PreviewControl = value;
    }

    /// <summary>
    /// Four separate options are read and written one at a time: Left, Top, Width and Height map to
    /// X, Y, Dx and Dy.
    /// </summary>
    [Description("The dimension and position of the window at the last call of the preview.")]
    [LlCategory("Preview")]
    [DefaultValue(typeof(Rectangle), "-1,-1,1,1")]
    public Rectangle PreviewRectangle
    {
        get
        {
            var left = Core.LlGetOption(LlOption.PreviewX);
            var top = Core.LlGetOption(LlOption.PreviewY);
            var width = Core.LlGetOption(LlOption.PreviewDx);
            var height = Core.LlGetOption(LlOption.PreviewDy);
            return new Rectangle(left, top, width, height);
        }
        set
        {
            Core.LlSetOption(LlOption.PreviewX, value.Left);
            Core.LlSetOption(LlOption.PreviewY, value.Top);
            Core.LlSetOption(LlOption.PreviewDx, value.Width);
            Core.LlSetOption(LlOption.PreviewDy, value.Height);
        }
    }

    /// <summary>
    /// The zoom factor is a percentage, and Init sets it to 100.
    /// </summary>
    [LlCategory("Preview")]
    [DefaultValue(100)]
    [Description("Initial real data preview zoom factor in percents.")]
    public int PreviewZoom
    {
        get => Core.LlGetOption(LlOption.PreviewZoom);
        set => Core.LlSetOption(LlOption.PreviewZoom, value);
    }

    /// <summary>
    /// As with LicensingInfo, the core call comes first and the field is updated only if it
    /// succeeds.
    /// </summary>
    [LlCategory("Configurations")]
    [DefaultValue("")]
    [Browsable(true)]
    [Description("Sets a password for encryption of the project files")]
    public string ProjectPassword
    {
        get => m_sProjectPassword;
        set
        {
            Core.LlSetOptionString(LlOptionString.ProjectPassword, value);
            m_sProjectPassword = value;
        }
    }

    [LlCategory("Designer")]
    [Description("Fields and variables are ordered alphabetically in the selection dialogs.")]
    [DefaultValue(true)]
    public bool SortVariables
    {
        get => Core.LlGetOption(LlOption.SortVariables) == 1;
        set => Core.LlSetOption(LlOption.SortVariables, Convert.ToInt32(value));
    }

    [DefaultValue(true)]
    [LlCategory("Designer")]
    [Description(
        "If set to TRUE, multiple blanks in text are optimized. The property affects only texts created afterwards.")]
    public bool SpaceOptimization
    {
        get => Core.LlGetOption(LlOption.SpaceOptimization) == 1;
        set => Core.LlSetOption(LlOption.SpaceOptimization, Convert.ToInt32(value));
    }

    [DefaultValue(LlStorageSystem.SingleFile)]
    [LlCategory("Preview")]
    [Description("Determines whether the uses the old (multiple files) or new (single file) method to store data for preview.")]
    public LlStorageSystem StorageSystem
    {
        get => (LlStorageSystem)Core.LlGetOption(LlOption.StorageSystem);
        set => Core.LlSetOption(LlOption.StorageSystem, (int)value);
    }

    [Description("Determines whether the 'page break' check box is shown and can be checked by the user.")]
    [DefaultValue(true)]
    [LlCategory("Designer")]
    public bool SupportPageBreak
    {
        get => Core.LlGetOption(LlOption.SupportPageBreak) == 1;
        set => Core.LlSetOption(LlOption.SupportPageBreak, Convert.ToInt32(value));
    }

    [Description("This property sets the char representing the tab.")]
    [LlCategory("Representation Codes")]
    [DefaultValue(0xF7)]
    public int Tab
    {
        get => Core.LlGetOption(LlOption.TabRepresentationCode);
        set => Core.LlSetOption(LlOption.TabRepresentationCode, value);
    }

    [DefaultValue(LlTableColoring.ListLabel)]
    [Description("This property sets the table coloring mode.")]
    [LlCategory("Print")]
    public LlTableColoring TableColoring
    {
        get => (LlTableColoring)Core.LlGetOption(LlOption.TableColoring);
        set => Core.LlSetOption(LlOption.TableColoring, (int)value);
    }

    [DefaultValue(LlTabStop.TAB)]
    [Description("Determines what to do with tabulators.")]
    [LlCategory("Designer")]
    public LlTabStop TabStops
    {
        get => (LlTabStop)Core.LlGetOption(LlOption.TabStops);
        set => Core.LlSetOption(LlOption.TabStops, (int)value);
    }

    [DefaultValue(1)]
    [Description(
        "Sets the code of the character that is used to embrace text saved in the project file. Thus this character may not occur in the normal text.This value might have to be set when using List & Label in foreign languages or character sets.")]
    [LlCategory("Representation Codes")]
    public int TextQuote
    {
        get => Core.LlGetOption(LlOption.TextQuoteRepresentationCode);
        set => Core.LlSetOption(LlOption.TextQuoteRepresentationCode, value);
    }

    [DefaultValue(LlUnits.cm)]
    [LlCategory("Print")]
    [Description("Sets the smallest length unit used by List & Label.")]
    public LlUnits Unit
    {
        get => (LlUnits)Core.LlGetOption(LlOption.Units);
        set => Core.LlSetOption(LlOption.Units, (int)value);
    }

    [DefaultValue(false)]
    [Description(
        "If this Proberty is set to TRUE, the sizes of the barcode bars are printed according to the respective standard.")]
    [LlCategory("Designer")]
    public bool UseBarcodeSizes
    {
        get => Core.LlGetOption(LlOption.UseBarcodeSizes) == 1;
        set => Core.LlSetOption(LlOption.UseBarcodeSizes, Convert.ToInt32(value));
    }

    [LlCategory("Designer")]
    [Description(
        "If this Property is set to TRUE, the data is supplied to charting objects via the Chart-API. If set to NO, chart objects and table objects are sharing the same data.")]
    [DefaultValue(false)]
    public bool UseChartFields
    {
        get => Core.LlGetOption(LlOption.UseChartFields) == 1;
        set => Core.LlSetOption(LlOption.UseChartFields, Convert.ToInt32(value));
    }

    [LlCategory("Print")]
    [Description(
        "Enables the host application to offer its own printer DC and override the List & Label printing managment in this way. If this option is set to TRUE, the Hostprinter event is triggered.")]
    [DefaultValue(false)]
    public bool UseHostprinter
    {
        get => Core.LlGetOption(LlOption.UseHostprinter) == 1;
        set => Core.LlSetOption(LlOption.UseHostprinter, Convert.ToInt32(value));
    }

    [Browsable(false)]
    [Description("Access and add variables")]
    public VariableCollection Variables => m_Variables;

    [Description("If set to TRUE, variable and field names are treated case sensitive.")]
    [DefaultValue(false)]
    [LlCategory("Designer")]
    public bool VarsCaseSensitive
    {
        get => Core.LlGetOption(LlOption.VarsCaseSensitive) == 1;
        set => Core.LlSetOption(LlOption.VarsCaseSensitive, Convert.ToInt32(value));
    }

    [Description(
        "Symbol-characters in variable- and fieldnames are transformed automatically to underscores \"_\".")]
    [LlCategory("Designer")]
    [DefaultValue(true)]
    public bool XlatVarNames
    {
        get => Core.LlGetOption(LlOption.XlatVarNames) == 1;
        set => Core.LlSetOption(LlOption.XlatVarNames, Convert.ToInt32(value));
    }

    /// <summary>
    /// Category attribute that gives German names for the property grid categories when the UI
    /// language is German. For any other language it returns null, so the invariant category text
    /// is used.
    /// </summary>
    protected class LlCategoryAttribute : CategoryAttribute
    {
        public LlCategoryAttribute(string category) : base(category)
        {
        }

        /// <summary>
        /// CategoryAttribute calls this with the invariant category text. Returning null makes the
        /// base class keep that text.
        /// </summary>
        protected override string GetLocalizedString(string value)
        {
            if (Thread.CurrentThread.CurrentUICulture.ThreeLetterWindowsLanguageName == "DEU")
                switch (value)
                {
                    case CategoryPrintDesign:
                        return "Print & Design Methoden";
                    // The designer category maps to its own text.
                    case CategoryDesigner:
                        return CategoryDesigner;
                    case CategoryPreview:
                        return "Vorschau";
                    case CategoryPrint:
                        return "Druck";
                    case CategoryRepres:
                        return "Ersetzungscodes";
                    case CategoryConfigurations:
                        return "Konfigurationen";
                    case CategoryData:
                        return "Daten";
                }

            return null;
        }
    }
}
