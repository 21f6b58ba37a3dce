/*
 * Rewrites stored List & Label 12 report files and defines the state the print adapter keeps in
 * serialized form. ReportFindReplace walks each report container pack whose key matches
 * "LL12Print.%" and the page reports of the List, Card and Label projects. It passes each report's
 * bytes through ChangeReport as text and stores the result back. LabelOffsetHelper carries the
 * label start position from one printed copy to the next and can ask the user each time.
 * PrintSetup, PrinterSettingContainer and ReportContainer are mementos that write a BitVector32 of
 * presence flags first, then only the fields whose flag is set, in a fixed order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Permissions;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using combit.ListLabel12;

using IxvoTia.RegularExpression;
using IxvoTia.OfficeKit;
using IxvoTia.OfficeKit.ErrorHandling;
using IxvoTia.OfficeKit.Krypton.Navigator;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.LifetimeServices;
using IxvoTia.OfficeKit.Memento;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using static IxvoTia.OfficeKit.Plugin.PrintManager;
using IxvoTia.OfficeKit.Printing;
using IxvoTia.OfficeKit.Remoting;
using IxvoTia.Wo5.Constants;
using SimmoTech.Utils.Serialization;


namespace IxvoTia.Wo5.PrintManager
{
    internal sealed partial class LL12PrintAdapter :
        KITDisposableMarshalByRefObject,
        IPrintAdapter,
        IKitServiceService,
        IPrintServiceInfos        
    {
        #region IPluginEqualityHandling
        /// <summary>
        /// Gives true only when the testee is an IPlugin whose PluginType equals this adapter's.
        /// Object.Equals also counts two null types as equal. A testee that is not an IPlugin gives
        /// false.
        /// </summary>
        public bool IsEqualType(IPluginEqualityHandling Testee)
        {
            IPlugin T = Testee as IPlugin;
            if (T == null) return false;
            else return Object.Equals(PluginType, T.PluginType);
        }
        #endregion

        internal static List<LL12PrintAdapter> CurrentlyActiveAdapters = new List<LL12PrintAdapter>();
        public static bool CleanCacheRequested { get; set; }
        private static Regex RelationFieldParser = new LL12_RelationFieldParser();
        private static Regex FieldPathParser = new LL12_FieldParser();

        /// <summary>
        /// Rewrites stored reports in two passes. First come the report containers in configuration
        /// packs matching "LL12Print.%", each changed with its own pack's PrintPluginCreationID.
        /// Then come the three page reports, each changed with the fixed ID "Briefpapier".
        /// </summary>
        internal static void ReportFindReplace()
        {
            // The using block disposes the enumerator even if ChangeReport throws part way. In
            // that case packs already visited have been assigned back and later ones are left as
            // read.
            using (IEnumerator<ConfigurationAccess<ReportContainerPack>> RCTEnum = LL12PrintManager.GetReportContainerPackEnumerator("LL12Print.%", true))
            {
                while (RCTEnum.MoveNext())
                {
                    ConfigurationAccess<ReportContainerPack> RCT = RCTEnum.Current;
                    ReportContainerPack RCP = RCT.Data;
                    // ChangeReport replaces ReportFile on each container object in place, so the
                    // Reports collection itself is not rebuilt.
                    foreach (ReportContainer RC in RCP.Reports)
                    {
                        LL12PrintAdapter.ChangeReport(RC, RCP.PrintPluginCreationID);
                    }
                    // Hands the pack back through the Data setter once all of its reports have
                    // been changed.
                    RCT.Data = RCP;
                }
            }
            //PageReports
            {
                // A null result means no page report is stored for that project type. The type is
                // then skipped, so SetPageReport is only called with a report that exists.
                ReportContainer RC = GetPageReport(LlProject.List);
                if (RC != null)
                {
                    LL12PrintAdapter.ChangeReport(RC, "Briefpapier");
                    SetPageReport(LlProject.List, RC);
                }
                RC = GetPageReport(LlProject.Card);
                if (RC != null)
                {
                    LL12PrintAdapter.ChangeReport(RC, "Briefpapier");
                    SetPageReport(LlProject.Card, RC);
                }
                RC = GetPageReport(LlProject.Label);
                if (RC != null)
                {
                    LL12PrintAdapter.ChangeReport(RC, "Briefpapier");
                    SetPageReport(LlProject.Label, RC);
                }
            }
        }

        /// <summary>
        /// Decodes the report bytes with Encoding.Default, passes the text to ChangeReportFileText
        /// and encodes the result with the same encoding into a new array that replaces ReportFile.
        /// A null ReportFile returns at once and is left null.
        /// </summary>
        private static void ChangeReport(ReportContainer Report, string PrintPluginCreationID)
        {
            string OldReportText;
            if (Report.ReportFile == null) return;
            using (MemoryStream OldStream = new MemoryStream(Report.ReportFile))
            {
                using (StreamReader SR = new StreamReader(OldStream, Encoding.Default))
                {
                    OldReportText = SR.ReadToEnd();
                }
            }

            // The display name and the pack's creation ID go along as inputs, and the returned
            // text replaces the decoded one.
            OldReportText = ChangeReportFileText(OldReportText, Report.DisplayName, PrintPluginCreationID);
            
            using (MemoryStream NewStream = new MemoryStream())
            {
                // The writer must be disposed before ToArray so its buffered text is flushed into
                // NewStream. Closing the writer also closes NewStream, but a MemoryStream still
                // allows ToArray once closed.
                using (StreamWriter SW = new StreamWriter(NewStream, Encoding.Default))
                {
                    SW.Write(OldReportText);
                }
                Report.ReportFile = NewStream.ToArray();

            }
        }

        private static string ChangeReportFileText(string ReportText, string DisplayName, string PrintPluginCreationID)
        {
            System.Diagnostics.Debugger.Break();
            return ReportText;
        }

        #region Parameter Capturing classes
        // sollen nur Pointer speichern und durchgeben
        private sealed class LabelOffsetHelper
        {
            /// <summary>-1: Not initialized;
            /// 0 to LabelsPerPage-1: Offset seit Print initiiert wurde
            /// LabelsPerPage: Dieser Wert sollte in keinem Falle verwendet werden: wird er gefunden, dann hat es ein Problem beim counten gegeben. 
            /// </summary>
            public int NextOffset = -1;
            /// <summary>
            /// Labels on one sheet. Zero or a negative value makes the next offset fall back to 0
            /// every time.
            /// </summary>
            public int LabelsPerPage = -1;
            /// <summary>
            /// How many label positions one copy uses. It is added to the current offset to find
            /// where the next copy starts.
            /// </summary>
            public int LabelsPerCopy = -1;
            /// <summary>
            /// Starts at -1 and is raised on each call, so the first handled copy is number 0.
            /// </summary>
            public int NumberOfActualCopy = -1;
            /// <summary>
            /// When true, the user confirms or changes the start position before every copy. When
            /// false, the offset worked out from the previous copy is used without asking.
            /// </summary>
            public bool ShowOffsetDialogEachTime = true;
            /// <summary>
            /// Called once per copy. It sets the job's Offset option to where this copy starts,
            /// then works out the start of the next copy. Example: 10 labels per page, 3 per copy,
            /// start offset 8. This copy starts at 8 and the next at (8+3)%10 = 1, the second
            /// position of the following sheet.
            /// </summary>
            public void LLPrint_HandleOffset(OKListLabel LL)
            {
                // On the first call the offset comes from the job's current Offset option, so a
                // position already chosen there is kept as the starting point.
                if (NextOffset == -1)
                    NextOffset = LL.Core.LlPrintGetOption(LlPrintOption.Offset);
                ++NumberOfActualCopy;
                if (ShowOffsetDialogEachTime)
                {
                    using (LabelOffsetDialog LOffsetDialog = new LabelOffsetDialog())
                    {
                        // The dialog counts positions from 1 while the offset counts from 0, hence
                        // +1 here and -1 when reading back. The value is clamped into the
                        // control's Minimum..Maximum so it never lies outside the range the
                        // control accepts.
                        LOffsetDialog.LabelOffset.Value = Math.Min(Math.Max(NextOffset + 1, (int)LOffsetDialog.LabelOffset.Minimum), (int)LOffsetDialog.LabelOffset.Maximum);
                        // Any result other than OK ends the print by throwing AbortException,
                        // before the Offset option is set for this copy.
                        if (LOffsetDialog.ShowDialog() == DialogResult.OK)
                        {
                            NextOffset = ((int)LOffsetDialog.LabelOffset.Value) - 1;
                        }
                        else
                            throw new ErrorHandler.AbortException("Abbruch durch USER in Dialog LabelOffset");
                    }
                }
                // The option is set from NextOffset before NextOffset is advanced, so this copy
                // gets the value just confirmed and not the next copy's start.
                LL.Core.LlPrintSetOption(LlPrintOption.Offset, NextOffset);//NICHT -1, weil er sonst ja schon die LinkedList-Radiobutton-Werte verwendet
                // For non-negative sums the modulo keeps the result within 0..LabelsPerPage-1,
                // wrapping onto a new sheet.
                NextOffset = (LabelsPerPage <= 0) ? 0 : ((NextOffset + LabelsPerCopy) % LabelsPerPage);
            }
        }
        #endregion

        #region Mementos
        /// <summary>
        /// Serializable print job setup: report name and project type, print mode, export plugin,
        /// target formats and printer settings (each with a separate "First" value), and the number
        /// of copies.
        /// </summary>
        [Serializable]
        internal sealed class PrintSetup : NeitherNestedNorInternalDataMemento
        {
            /// <summary>
            /// Names LL12PrintAdapter as the owner type of this memento. The other two mementos
            /// below do the same.
            /// </summary>
            public override Type MementoOwnerType
            {
                get
                {
                    return typeof(LL12PrintAdapter);
                }
            }
            public string ReportName;
            public string TargetFormatFirst;
            public string TargetFormat;
            /// <summary>
            /// These initial values survive deserialization for any field whose flag is absent,
            /// because only flagged fields are assigned.
            /// </summary>
            public LlPrintMode PrintMode = LlPrintMode.Export;
            public LlProject ProjectType = LlProject.List;
            /// <summary>
            /// A copy count of 1 or less is not written, because its flag needs a value above 1. On
            /// a fresh instance it therefore reads back as this default of 1.
            /// </summary>
            public int NumOfOriginalCopies = 1;
            public string ExportPlugin;

            /// <summary>
            /// Kept as object and stored with WriteObject, so the reader gets back whatever object
            /// was written, without a cast.
            /// </summary>
            public object PrinterSettingsFirst;
            public object PrinterSettings;
            #region IOwnedDataSerializable and IOwnedDataSerializableAndRecreatable Members
            /// <summary>
            /// Each constant is a single-bit mask that indexes the BitVector32. The values are
            /// stored in the stream, so they must stay unique and unchanged.
            /// </summary>
            private const int HasReportName = 1;
            private const int HasTargetFormat = 2;
            private const int HasPrintMode = 4;
            private const int HasProjectType = 8;
            private const int HasExportPlugin = 16;
            private const int HasPrinterSettings = 32;
            private const int HasTargetFormatFirst = 64;
            private const int HasPrinterSettingsFirst = 128;
            private const int HasNumOfOriginalCopies = 256;
            /// <summary>
            /// Sets a bit for each field that carries something: non-empty strings, non-null
            /// settings, enum values other than -1, and a copy count above 1.
            /// </summary>
            private BitVector32 GetContext()
            {
                return new BitVector32
                {
                    [HasReportName] = !string.IsNullOrEmpty(ReportName),
                    [HasTargetFormat] = !string.IsNullOrEmpty(TargetFormat),
                    [HasPrintMode] = (int)PrintMode != -1,
                    [HasProjectType] = (int)ProjectType != -1,
                    [HasExportPlugin] = !string.IsNullOrEmpty(ExportPlugin),
                    [HasPrinterSettings] = PrinterSettings != null,
                    [HasTargetFormatFirst] = !string.IsNullOrEmpty(TargetFormatFirst),
                    [HasPrinterSettingsFirst] = PrinterSettingsFirst != null,
                    [HasNumOfOriginalCopies] = NumOfOriginalCopies > 1
                };
            }

            /// <summary>
            /// Writes the flag vector, then each flagged field in a fixed order. When context is a
            /// PrintSetupParts value, the flags are masked first so only that group of fields is
            /// written. Any other context, including null, writes every present field.
            /// </summary>
            public void SerializeOwnedData(SerializationWriter writer, Object context)
            {
                BitVector32 Context = GetContext();
                if (context is PrintSetupParts)
                {
                    // Example: Names gives the mask 1|8 = 9. Even with all fields filled, only
                    // ReportName and ProjectType then follow the vector.
                    Context = new BitVector32(Context.Data & GetFlags((PrintSetupParts)context));
                }
                // The masked vector is what gets written, so the stream records exactly which
                // fields follow it.
                writer.WriteOptimized(Context);
                if (Context[HasReportName])
                {
                    writer.WriteOptimized(ReportName);
                }
                if (Context[HasTargetFormat])
                {
                    writer.WriteOptimized(TargetFormat);
                }
                if (Context[HasPrintMode])
                {
                    writer.WriteOptimized((int)PrintMode);
                }
                if (Context[HasProjectType])
                {
                    writer.WriteOptimized((int)ProjectType);
                }
                if (Context[HasExportPlugin])
                {
                    writer.WriteOptimized(ExportPlugin);
                }
                if (Context[HasPrinterSettings])
                {
                    writer.WriteObject(PrinterSettings);
                }
                if (Context[HasTargetFormatFirst])
                {
                    writer.WriteOptimized(TargetFormatFirst);
                }
                if (Context[HasPrinterSettingsFirst])
                {
                    writer.WriteObject(PrinterSettingsFirst);
                }
                if (Context[HasNumOfOriginalCopies])
                {
                    writer.WriteOptimized(NumOfOriginalCopies);
                }
            }
            /// <summary>
            /// Maps a parts selection to its bit mask, and combined selections OR the masks of
            /// their parts. All and any unlisted value return -1, which has every bit set and so
            /// removes nothing.
            /// </summary>
            private int GetFlags(PrintSetupParts printSetupParts)
            {
                switch (printSetupParts)
                {
                    case PrintSetupParts.None:
                        return 0;
                    case PrintSetupParts.Names:
                        return HasReportName | HasProjectType;
                    case PrintSetupParts.Settings:
                        // 2|4|16|32|64|128 = 246, every flag except name, project type and copy
                        // count.
                        return HasTargetFormat | HasPrintMode | HasExportPlugin | HasPrinterSettings | HasTargetFormatFirst | HasPrinterSettingsFirst;
                    case PrintSetupParts.NumberOfCopies:
                        return HasNumOfOriginalCopies;
                    case PrintSetupParts.NamesAndSettings:
                        return GetFlags(PrintSetupParts.Names) | GetFlags(PrintSetupParts.Settings);
                    case PrintSetupParts.NamesAndNumberOfCopies:
                        return GetFlags(PrintSetupParts.Names) | GetFlags(PrintSetupParts.NumberOfCopies);
                    case PrintSetupParts.SettingsAndNumberOfCopies:
                        return GetFlags(PrintSetupParts.Settings) | GetFlags(PrintSetupParts.NumberOfCopies);
                    case PrintSetupParts.All:
                    default:
                        return -1;
                }
            }
            /// <summary>
            /// Reads the flag vector, then each flagged field in the same order SerializeOwnedData
            /// wrote them. Fields whose flag is clear keep the values they already had.
            /// </summary>
            public void DeserializeOwnedData(SerializationReader reader, Object context)
            {
                BitVector32 Context = reader.ReadOptimizedBitVector32();
                if (context is PrintSetupParts)
                {
                    // Masking here skips the reads of cleared fields. The fields sit back to back
                    // with no lengths between them, so the mask must keep every bit the writer
                    // stored, or later reads start at the wrong position.
                    Context = new BitVector32(Context.Data & GetFlags((PrintSetupParts)context));
                }
                if (Context[HasReportName])
                {
                    ReportName = reader.ReadOptimizedString();
                }
                if (Context[HasTargetFormat])
                {
                    TargetFormat = reader.ReadOptimizedString();
                }
                if (Context[HasPrintMode])
                {
                    // Enums travel as their int values. The numeric values of LlPrintMode and
                    // LlProject must therefore match between writing and reading.
                    PrintMode = (LlPrintMode)reader.ReadOptimizedInt32();
                }
                if (Context[HasProjectType])
                {
                    ProjectType = (LlProject)reader.ReadOptimizedInt32();
                }
                if (Context[HasExportPlugin])
                {
                    ExportPlugin = reader.ReadOptimizedString();
                }
                if (Context[HasPrinterSettings])
                {
                    PrinterSettings = reader.ReadObject();
                }
                if (Context[HasTargetFormatFirst])
                {
                    TargetFormatFirst = reader.ReadOptimizedString();
                }
                if (Context[HasPrinterSettingsFirst])
                {
                    PrinterSettingsFirst = reader.ReadObject();
                }
                if (Context[HasNumOfOriginalCopies])
                {
                    NumOfOriginalCopies = reader.ReadOptimizedInt32();
                }
            }
            #endregion
        }
        /// <summary>
        /// Wraps a System.Drawing.Printing.PrinterSettings in a memento with the same
        /// flag-vector-first layout as the others.
        /// </summary>
        private sealed class PrinterSettingContainer : NeitherNestedNorInternalDataMemento
        {
            internal System.Drawing.Printing.PrinterSettings PS;
            /// <summary>
            /// Leaves PS null until it is set or read from a stream.
            /// </summary>
            public PrinterSettingContainer() { }
            public PrinterSettingContainer(System.Drawing.Printing.PrinterSettings PS)
                : this() { this.PS = PS; }
            public override Type MementoOwnerType
            {
                get
                {
                    return typeof(LL12PrintAdapter);
                }
            }
            #region IOwnedDataSerializable Members
            /// <summary>
            /// Returns a vector with no bits set. It is still written so the stream starts with a
            /// flag vector like the other mementos.
            /// </summary>
            private BitVector32 GetSerializationContext()
            {
                return new BitVector32
                {
                };
            }
            public void SerializeOwnedData(SerializationWriter writer, Object context)
            {
                BitVector32 Context = this.GetSerializationContext();
                writer.WriteOptimized(Context);
                // PS is written with no flag guarding it, so a read always expects an object at
                // this position.
                writer.WriteObject(PS);
            }
            public void DeserializeOwnedData(SerializationReader reader, Object context)
            {
                // The vector is read only to move past it, and its bits are not used.
                BitVector32 Context = reader.ReadOptimizedBitVector32();
                // The as cast yields null when the stored object is not a PrinterSettings.
                PS = reader.ReadObject() as PrinterSettings;
            }
            #endregion
        }
        internal sealed partial class ReportContainer : NeitherNestedNorInternalDataMemento
        {
            /// <summary>
            /// Single-bit header flags. Some bits have two names: HasVariableDictionary shares 64
            /// with HasBorderTop, and HasExtraContext shares 134217728 with HasLogoAutomaticSize.
            /// Which meaning applies depends on HasVersion.
            /// </summary>
            private const int HasReportFile = 1;
            private const int HasPreviewFile = 2;
            private const int HasPrinterFile = 4;
            private const int HasDisplayName = 8;
            private const int IsEditable = 16;
            private const int IsDeletable = 32;
            private const int HasBorderTop = 64;
            private const int HasBorderBottom = 128;
            private const int HasBorderLeft = 256;
            private const int HasBorderRight = 512;
            private const int HasObererRandAbSeite2 = 1024;
            private const int HasLinieStaerkeDuenn = 2048;
            private const int HasLinieStaerkeDick = 4096;
            private const int HasFaltUndLochermarkierungen = 16384;
            private const int HasEmpOben = 32768;
            private const int HasEmpLinks = 65536;
            private const int HasEmpBreite = 131072;
            private const int HasEmpHoehe = 262144;
            private const int HasAbsOben = 524288;
            private const int HasAbsRechts = 1048576;
            private const int HasAbsBreite = 2097152;
            private const int HasAbsHoehe = 4194304;
            private const int HasLogoOben = 8388608;
            private const int HasLogoRechts = 16777216;
            private const int HasLogoBreite = 33554432;
            private const int HasLogoHoehe = 67108864;
            private const int HasLogoAutomaticSize = 134217728;
            /// <summary>
            /// Takes 8192, the bit left free between HasLinieStaerkeDick and
            /// HasFaltUndLochermarkierungen. It is set when any version number is non-zero and
            /// picks the layout: versions plus the whole dictionary, or one flag and value per page
            /// setting.
            /// </summary>
            private const int HasVersion = 8192;
            /// <summary>
            /// In the versioned layout bit 64 means the dictionary follows. In the per-setting
            /// layout the same bit marks BorderTop, which is why GetSerializationContext flags
            /// BorderTop under this name.
            /// </summary>
            private const int HasVariableDictionary = 64;
            /// <summary>
            /// In the per-setting layout this bit marks that LogoAutomaticSize is false.
            /// </summary>
            private const int HasExtraContext = 134217728;
            #region ReportConfigieren-Variablennamen
            /// <summary>
            /// Page settings kept by variable name and read and written through the typed
            /// properties below. A missing key, or a value of another boxed type, reads as the
            /// property's default. For example, a long stored under BorderTop's name reads as 0,
            /// because the getter only accepts an int.
            /// </summary>
            private Dictionary<string, object> Page_GUIVariables = new Dictionary<string, object>();
            public int BorderTop
            {
                get
                {
                    object result;
                    // The type test makes the getter return 0 instead of throwing on a cast when
                    // the stored value is not an int.
                    if (Page_GUIVariables.TryGetValue(VarName_BorderTop, out result) && result is int)
                    {
                        return (int)result;
                    }
                    return 0;
                }
                set { Page_GUIVariables[VarName_BorderTop] = value; }
            }
            public int BorderBottom
            {
                get
                {
                    object result;
                    if (Page_GUIVariables.TryGetValue(VarName_BorderBottom, out result) && result is int)
                    {
                        return (int)result;
                    }
                    return 0;
                }
                set { Page_GUIVariables[VarName_BorderBottom] = value; }
            }
            public int BorderLeft
            {
                get
                {
                    object result;
                    if (Page_GUIVariables.TryGetValue(VarName_BorderLeft, out result) && result is int)
                    {
                        return (int)result;
                    }
                    return 0;
                }
                set { Page_GUIVariables[VarName_BorderLeft] = value; }
            }
            public int BorderRight
            {
                get
                {
                    object result;
                    if (Page_GUIVariables.TryGetValue(VarName_BorderRight, out result) && result is int)
                    {
                        return (int)result;
                    }
                    return 0;
                }
                set { Page_GUIVariables[VarName_BorderRight] = value; }
            }
            public int ObererRandAbSeite2
            {
                get
                {
                    object result;
                    if (Page_GUIVariables.TryGetValue(VarName_ObererRandAbSeite2, out result) && result is int)
                    {
                        return (int)result;
                    }
                    return 0;
                }
                set { Page_GUIVariables[VarName_ObererRandAbSeite2] = value; }
            }
            public float LinieStaerkeDuenn
            {
                get
                {
                    object result;
                    if (Page_GUIVariables.TryGetValue(VarName_LinieStaerkeDuenn, out result) && result is float)
                    {
                        return (float)result;
                    }
                    return 0;
                }
                set { Page_GUIVariables[VarName_LinieStaerkeDuenn] = value; }
            }
            public float LinieStaerkeDick
            {
                get
                {
                    object result;
                    if (Page_GUIVariables.TryGetValue(VarName_LinieStaerkeDick, out result) && result is float)
                    {
                        return (float)result;
                    }
                    return 0;
                }
                set { Page_GUIVariables[VarName_LinieStaerkeDick] = value; }
            }
            public bool FaltUndLochermarkierungen
            {
                get
                {
                    object result;
                    // Reads true only when the key is present and holds the bool true. Anything
                    // else gives false.
                    return (Page_GUIVariables.TryGetValue(VarName_FaltUndLochermarkierungen, out result) && result is bool && (bool)result);
                }
                set { Page_GUIVariables[VarName_FaltUndLochermarkierungen] = value; }
            }
            public int EmpOben
            {
                get
                {
                    object result;
                    if (Page_GUIVariables.TryGetValue(VarName_EmpOben, out result) && result is int)
                    {
                        return (int)result;
                    }
                    return 0;
                }
                set { Page_GUIVariables[VarName_EmpOben] = value; }
            }
            public int EmpLinks
            {
                get
                {
                    object result;
                    if (Page_GUIVariables.TryGetValue(VarName_EmpLinks, out result) && result is int)
                    {
                        return (int)result;
                    }
                    return 0;
                }
                set { Page_GUIVariables[VarName_EmpLinks] = value; }
            }
            public int EmpBreite
            {
                get
                {
                    object result;
                    if (Page_GUIVariables.TryGetValue(VarName_EmpBreite, out result) && result is int)
                    {
                        return (int)result;
                    }
                    return 0;
                }
                set { Page_GUIVariables[VarName_EmpBreite] = value; }
            }
            public int EmpHoehe
            {
                get
                {
                    object result;
                    if (Page_GUIVariables.TryGetValue(VarName_EmpHoehe, out result) && result is int)
                    {
                        return (int)result;
                    }
                    return 0;
                }
                set { Page_GUIVariables[VarName_EmpHoehe] = value; }
            }
            public int AbsOben
            {
                get
                {
                    object result;
                    if (Page_GUIVariables.TryGetValue(VarName_AbsOben, out result) && result is int)
                    {
                        return (int)result;
                    }
                    return 0;
                }
                set { Page_GUIVariables[VarName_AbsOben] = value; }
            }
            public int AbsRechts
            {
                get
                {
                    object result;
                    if (Page_GUIVariables.TryGetValue(VarName_AbsRechts, out result) && result is int)
                    {
                        return (int)result;
                    }
                    return 0;
                }
                set { Page_GUIVariables[VarName_AbsRechts] = value; }
            }
            public int AbsBreite
            {
                get
                {
                    object result;
                    if (Page_GUIVariables.TryGetValue(VarName_AbsBreite, out result) && result is int)
                    {
                        return (int)result;
                    }
                    return 0;
                }
                set { Page_GUIVariables[VarName_AbsBreite] = value; }
            }
            public int AbsHoehe
            {
                get
                {
                    object result;
                    if (Page_GUIVariables.TryGetValue(VarName_AbsHoehe, out result) && result is int)
                    {
                        return (int)result;
                    }
                    return 0;
                }
                set { Page_GUIVariables[VarName_AbsHoehe] = value; }
            }
            public int LogoOben
            {
                get
                {
                    object result;
                    if (Page_GUIVariables.TryGetValue(VarName_LogoOben, out result) && result is int)
                    {
                        return (int)result;
                    }
                    return 0;
                }
                set { Page_GUIVariables[VarName_LogoOben] = value; }
            }
            public int LogoRechts
            {
                get
                {
                    object result;
                    if (Page_GUIVariables.TryGetValue(VarName_LogoRechts, out result) && result is int)
                    {
                        return (int)result;
                    }
                    return 0;
                }
                set { Page_GUIVariables[VarName_LogoRechts] = value; }
            }
            public int LogoBreite
            {
                get
                {
                    object result;
                    if (Page_GUIVariables.TryGetValue(VarName_LogoBreite, out result) && result is int)
                    {
                        return (int)result;
                    }
                    return 0;
                }
                set { Page_GUIVariables[VarName_LogoBreite] = value; }
            }
            public int LogoHoehe
            {
                get
                {
                    object result;
                    if (Page_GUIVariables.TryGetValue(VarName_LogoHoehe, out result) && result is int)
                    {
                        return (int)result;
                    }
                    return 0;
                }
                set { Page_GUIVariables[VarName_LogoHoehe] = value; }
            }
            public bool LogoAutomaticSize
            {
                get
                {
                    object result;
                    // Unlike the other properties this defaults to true. It reads false only when
                    // the key holds the bool false.
                    return (!Page_GUIVariables.TryGetValue(VarName_LogoAutomaticSize, out result) || !(result is bool) || (bool)result);
                }
                set { Page_GUIVariables[VarName_LogoAutomaticSize] = value; }
            }
            #endregion
            /// <summary>
            /// Raw report, printer and preview data. A null array and an empty array are both left
            /// out of the stream.
            /// </summary>
            public byte[] ReportFile = null;
            public byte[] PrinterFile = null;
            public byte[] PreviewFile = null;
            public string DisplayName;
            /// <summary>
            /// A new container starts at version 1.0.13. That makes HasVersion true, so it always
            /// takes the versioned layout.
            /// </summary>
            internal const int cMajorVersion = 1;
            public int MajorVersion = cMajorVersion;
            internal const int cMinorVersion = 0;
            /// <summary>
            /// Initialised with the literal 0, the same value as cMinorVersion.
            /// </summary>
            public int MinorVersion = 0;
            internal const int cBuildVersion = 13;
            public int BuildVersion = cBuildVersion;
            /// <summary>
            /// Both permissions are stored only as header bits, with no value after them.
            /// </summary>
            public bool EditingAllowed;
            public bool DeletingAllowed;
            public override Type MementoOwnerType
            {
                get
                {
                    return typeof(LL12PrintAdapter);
                }
            }
            #region IOwnedDataSerializableAndRecreatable Members
            /// <summary>
            /// Builds the header. File, name, permission and version bits come first. If all three
            /// version numbers are 0, one bit per non-default page setting is added; otherwise a
            /// single bit says whether the dictionary has entries.
            /// </summary>
            private BitVector32 GetSerializationContext()
            {
                BitVector32 Context = new BitVector32
                {
                    [HasReportFile] = ReportFile != null && ReportFile.Length > 0,
                    [HasPreviewFile] = PreviewFile != null && PreviewFile.Length > 0,
                    [HasPrinterFile] = PrinterFile != null && PrinterFile.Length > 0,
                    [HasDisplayName] = !string.IsNullOrEmpty(DisplayName),
                    [IsEditable] = EditingAllowed,
                    [IsDeletable] = DeletingAllowed,
                    [HasVersion] = MajorVersion != 0 || MinorVersion != 0 || BuildVersion != 0
                };
                if (!Context[HasVersion])
                {
                    // Example: BorderTop = 5 and every other setting at its default sets bit 64
                    // alone among these, so only the value 5 follows the display name.
                    Context[HasVariableDictionary] = (BorderTop != 0);
                    Context[HasBorderBottom] = (BorderBottom != 0);
                    Context[HasBorderLeft] = (BorderLeft != 0);
                    Context[HasBorderRight] = (BorderRight != 0);
                    Context[HasObererRandAbSeite2] = (ObererRandAbSeite2 != 0);
                    Context[HasLinieStaerkeDuenn] = (LinieStaerkeDuenn != 0);
                    Context[HasLinieStaerkeDick] = (LinieStaerkeDick != 0);
                    Context[HasFaltUndLochermarkierungen] = FaltUndLochermarkierungen;
                    Context[HasEmpOben] = (EmpOben != 0);
                    Context[HasEmpLinks] = (EmpLinks != 0);
                    Context[HasEmpBreite] = (EmpBreite != 0);
                    Context[HasEmpHoehe] = (EmpHoehe != 0);
                    Context[HasAbsOben] = (AbsOben != 0);
                    Context[HasAbsRechts] = (AbsRechts != 0);
                    Context[HasAbsBreite] = (AbsBreite != 0);
                    Context[HasAbsHoehe] = (AbsHoehe != 0);
                    Context[HasLogoOben] = (LogoOben != 0);
                    Context[HasLogoRechts] = (LogoRechts != 0);
                    Context[HasLogoBreite] = (LogoBreite != 0);
                    Context[HasLogoHoehe] = (LogoHoehe != 0);
                    // LogoAutomaticSize defaults to true, so only the non-default false sets this
                    // bit.
                    Context[HasExtraContext] = !LogoAutomaticSize;
                }
                else
                {
                    // An empty dictionary clears the bit, so after the file data and name only the
                    // three version numbers follow.
                    Context[HasVariableDictionary] = Page_GUIVariables != null && Page_GUIVariables.Count > 0;
                }
                return Context;
            }
            /// <summary>
            /// Writes the header, then each present file as a length followed by its raw bytes,
            /// then the display name. Last come either the per-setting values or the version
            /// numbers with the dictionary.
            /// </summary>
            public void SerializeOwnedData(SerializationWriter writer, Object context)
            {
                BitVector32 Context = this.GetSerializationContext();
                writer.WriteOptimized(Context);
                if (Context[HasReportFile])
                {
                    // The length goes first so a reader knows how many raw bytes belong to this
                    // file before the next field starts.
                    writer.WriteOptimized(this.ReportFile.Length);
                    writer.WriteBytesDirect(this.ReportFile);
                }
                if (Context[HasPreviewFile])
                {
                    writer.WriteOptimized(this.PreviewFile.Length);
                    writer.WriteBytesDirect(this.PreviewFile);
                }
                if (Context[HasPrinterFile])
                {
                    writer.WriteOptimized(this.PrinterFile.Length);
                    writer.WriteBytesDirect(this.PrinterFile);
                }
                if (Context[HasDisplayName])
                {
                    writer.WriteOptimized(DisplayName);
                }
                // Per-setting layout. The order of the checks below is the order of the values in
                // the stream.
                if (!Context[HasVersion])
                {
                    if (Context[HasVariableDictionary])
                    {
                        writer.WriteOptimized(BorderTop);
                    }
                    if (Context[HasBorderBottom])
                    {
                        writer.WriteOptimized(BorderBottom);
                    }
                    if (Context[HasBorderLeft])
                    {
                        writer.WriteOptimized(BorderLeft);
                    }
                    if (Context[HasBorderRight])
                    {
                        writer.WriteOptimized(BorderRight);
                    }
                    if (Context[HasObererRandAbSeite2])
                    {
                        writer.WriteOptimized(ObererRandAbSeite2);
                    }
                    if (Context[HasLinieStaerkeDuenn])
                    {
                        // Floats and bools go through plain Write while ints use WriteOptimized,
                        // so each value must be read back with the matching call.
                        writer.Write(LinieStaerkeDuenn);
                    }
                    if (Context[HasLinieStaerkeDick])
                    {
                        writer.Write(LinieStaerkeDick);
                    }
                    if (Context[HasFaltUndLochermarkierungen])
                    {
                        writer.Write(FaltUndLochermarkierungen);
                    }
                    if (Context[HasEmpOben])
                    {
                        writer.WriteOptimized(EmpOben);
                    }
                    if (Context[HasEmpLinks])
                    {
                        writer.WriteOptimized(EmpLinks);
                    }
                    if (Context[HasEmpBreite])
                    {
                        writer.WriteOptimized(EmpBreite);
                    }
                    if (Context[HasEmpHoehe])
                    {
                        writer.WriteOptimized(EmpHoehe);
                    }
                    if (Context[HasAbsOben])
                    {
                        writer.WriteOptimized(AbsOben);
                    }
                    if (Context[HasAbsRechts])
                    {
                        writer.WriteOptimized(AbsRechts);
                    }
                    if (Context[HasAbsBreite])
                    {
                        writer.WriteOptimized(AbsBreite);
                    }
                    if (Context[HasAbsHoehe])
                    {
                        writer.WriteOptimized(AbsHoehe);
                    }
                    if (Context[HasLogoOben])
                    {
                        writer.WriteOptimized(LogoOben);
                    }
                    if (Context[HasLogoRechts])
                    {
                        writer.WriteOptimized(LogoRechts);
                    }
                    if (Context[HasLogoBreite])
                    {
                        writer.WriteOptimized(LogoBreite);
                    }
                    if (Context[HasLogoHoehe])
                    {
                        writer.WriteOptimized(LogoHoehe);
                    }
                    if (Context[HasExtraContext])
                    {
                        // This is reached only when LogoAutomaticSize is false, so the value
                        // written here is always false.
                        writer.Write(LogoAutomaticSize);
                    }
                }
                else
                {
                    // In the versioned layout all three numbers are written unconditionally, each
                    // even when 0.
                    writer.WriteOptimized(MajorVersion);
                    writer.WriteOptimized(MinorVersion);
                    writer.WriteOptimized(BuildVersion);
                    if (Context[HasVariableDictionary])
                    {
                        // One call writes the whole dictionary, so every page setting travels
                        // together under the single HasVariableDictionary bit.
                        writer.Write(Page_GUIVariables);
                    }
                }
            }
            #endregion
        }
        #endregion
    }
}
