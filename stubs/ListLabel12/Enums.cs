// Stand-in for the List & Label 12 engine (combit): the option and mode enumerations its callers use.

namespace combit.ListLabel12
{
    public enum LlAutoMasterMode
    {
        None = 0,
        AsFields = 1,
        AsVariables = 2,
    }

    public enum LlBoxType
    {
        None = 0,
        NormalWait = 1,
        StandardAbort = 2,
    }

    public enum LlDebug
    {
        None = 0,
        Enabled = 1,
        Debug = 2,
        DebugToFile = 3,
        LogToFile = 4,
    }

    public enum LlDeclareChartRow
    {
        NextRow = 0,
    }

    public enum LlDialog3DText
    {
        Plain = 0,
    }

    public enum LlDialogBitmapButton
    {
        MapilBitmap2 = 0,
    }

    public enum LlDialogFrame
    {
        Standard = 0,
    }

    public enum LlDialogMode
    {
        Default = 0,
    }

    public enum LlExtensionType
    {
        Export = 0,
        LL_LLX_EXTENSIONTYPE_EXPORT = 1,
    }

    public enum LlLanguage
    {
        Default = 0,
    }

    public enum LlNewExpressions
    {
        MLL10 = 0,
    }

    public enum LlParamType
    {
        BOOL = 0,
        STRING = 1,
    }

    public enum LlPrintOption
    {
        Copies = 0,
        CopiesSupported = 1,
        LastPage = 2,
        Offset = 3,
        Page = 4,
        PrintDlgDest = 5,
        PrintDlgOnlyPrinterCopies = 6,
    }

    public enum LlPrintOptionString
    {
        // the export module a job goes to (PDF, XLS, HTML, MSFAX): the adapter names it both ways
        ExportTarget = 2,
        LL_PRNOPTSTR_EXTENSION = ExportTarget,
    }

    public enum LlPrinterIndex
    {
        All = 0,
        First = 1,
        SameAsDesigned = 2,
    }

    public enum LlProjectParameterFlag
    {
        Local = 0,
        Value = 1,
    }

    public enum LlStorageSystem
    {
        SingleFile = 0,
    }

    public enum LlTabStop
    {
        TAB = 0,
    }

    public enum LlTableColoring
    {
        ListLabel = 0,
    }

    public enum LlUnits
    {
        cm = 0,
    }

    public enum LlOptionString
    {
        LicensingInfo = 0,
        LogFilePath = 1,
        ProjectPassword = 2,
    }

    public enum LlOption
    {
        AddVarsToFields = 0,
        AutoMultipage = 1,
        CallbackMask = 2,
        CompressStorage = 3,
        ConvertCRLF = 4,
        DelayTableHeader = 5,
        DisplayDialogForPreview = 6,
        EMFResolution = 7,
        ExprSepRepresentationCode = 8,
        HelpAvailable = 9,
        IUnknownRef = 10,
        IncludeFontDescent = 11,
        InterCharSpacing = 12,
        LockNextCharRepresentationCode = 13,
        MaxRTFVersion = 14,
        MultipleTableLines = 15,
        NewExpressions = 16,
        NoNoTableCheck = 17,
        NoParameterCheck = 18,
        NoPrintJobSupervision = 19,
        OFNDialogExplorer = 20,
        PhantomSpaceRepresentationCode = 21,
        PreviewDx = 22,
        PreviewDy = 23,
        PreviewX = 24,
        PreviewY = 25,
        PreviewZoom = 26,
        SetCreationInfo = 27,
        SortVariables = 28,
        SpaceOptimization = 29,
        StorageSystem = 30,
        SupportPageBreak = 31,
        TabRepresentationCode = 32,
        TabStops = 33,
        TableColoring = 34,
        TextQuoteRepresentationCode = 35,
        Units = 36,
        UseBarcodeSizes = 37,
        UseChartFields = 38,
        UseHostprinter = 39,
        VarsCaseSensitive = 40,
        XlatVarNames = 41,
    }

    public enum LlProject
    {
        Label = 1,
        List = 2,
        Card = 3,
        // flags above the project type mask 0x0F
        WideProject = 0x10,
        AppendNew = 0x20,
    }

    /// <summary>Menu entries of the designer that can be prohibited.</summary>
    public enum Ll12DesignerMenuIDs
    {
        File_New = 1,
        File_Open = 2,
        File_SaveAs = 3,
        File_LRUList = 4,
    }

    public enum LlPrintMode
    {
        Normal = 0,
        LL_PRINTMODE_PRINT = 0,
        Preview = 1,
        LL_PRINTMODE_PREVIEW = 1,
        LL_PRINTMODE_FILE = 2,
        Export = 3,
        LL_PRINTMODE_EXPORT = 3,
        LlPrintExportPlugin = 3,
        LL_PRINTMODE_DESIGN = 4,
        LlPrintDesign = 4,
        LL_PRINTMODE_DESIGN_EXTENDED = 5,
        LL_PRINTMODE_NOPRINT = 6,
        LL_PRINTMODE_WWW = 7,
        PreviewControl = 8,
        LlPrintWithPrinterDialog = 9,
    }
}
