/*
 * A plugin window for writing letters, short letters (Kurzbrief), faxes and e-mails. Its
 * attributes register it under many plugin IDs, one per action and document type, as GUI, menu or
 * print/e-mail service plugins. The default constructor builds the designer controls, sets 96-dpi
 * automatic scaling, hooks control events, captures palette colors and sets text limits. The other
 * constructors only forward their arguments to wider overloads with nulls for what they lack.
 * During WinForms scaling, ScaleControl first rescales the pixel layout constants through
 * AdjustConstsToDpi, using ConstsAtDpi so each DPI change is applied only once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;

using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.Communication;
using IxvoTia.Wo5.Constants;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.Business;
using IxvoTia.OfficeKit.Printing;
using IxvoTia.OfficeKit.Shared;
using static IxvoTia.OfficeKit.UserAccessRights;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.Wo5.GUITools;
using IxvoTia.Wo5.GUIBase.Helpers;

namespace IxvoTia.Wo5.Korrespondenz
{
    /// <summary>
    /// plugin window for letters, short letters, faxes and e-mails.
    /// </summary>
    [GUIPlugin("KIT", "KorrespondenzDiskret", "Bearbeiten+Kurzbrief", "Kurzbrief", "bearbeiten", "Bearbeiten Sie diesen Kurzbrief.", "#0F5090")]
    [GUIPlugin("KIT", "KorrespondenzDiskret", "NeuAlsKopie+Kurzbrief", "Kurzbrief", "Neu als Kopie", "Erstellen Sie einen neuen Kurzbrief als Kopie eines bestehenden.", "#0F5090")]
    [GUIPlugin("KIT", "KorrespondenzDiskret", "NeuAlsKopie+Fax", "Fax", "Neu als Kopie", "Erstellen Sie ein neues Fax als Kopie eines bestehenden.", "#0F5090")]
    [ServicePlugin("KIT", "KorrespondenzDiskret", "Print+Kurzbrief", typeof(IPrintRemoter))]
    [ServicePlugin("KIT", "KorrespondenzDiskret", "PrintAsPDF+Kurzbrief", typeof(IPrintRemoter))]
    [ServicePlugin("KIT", "KorrespondenzDiskret", "SendAsEMail+Kurzbrief", typeof(IPrintRemoter))]
    [ServicePlugin("KIT", "KorrespondenzDiskret", "PrintAsEXCEL+Kurzbrief", typeof(IPrintRemoter))]
    [ServicePlugin("KIT", "KorrespondenzDiskret", "SendAsEMail+Fax", typeof(IPrintRemoter))]
    [MenuListedPluginExt("KIT", "KorrespondenzDiskret", "NeuVonTemplate+Brief", "Brief", "Neu", "Erstellen Sie einen neuen Brief.", "#0F5090",
        MenuCategorys.Korrespondenz, "Brief (neu)", "KIT1.0000", StandardScopes.Korrespondenz, IxvoTia.OfficeKit.UserAccessRights.Right.Create, "")]
    [GUIPlugin("KIT", "KorrespondenzDiskret", "Bearbeiten+Brief", "Brief", "bearbeiten", "Bearbeiten Sie diesen Brief.", "#0F5090")]
    [GUIPlugin("KIT", "KorrespondenzDiskret", "NeuAlsKopie+Brief", "Brief", "Neu als Kopie", "Erstellen Sie einen neuen Brief als Kopie eines bestehenden.", "#0F5090")]
    [MenuListedPluginExt("KIT", "KorrespondenzDiskret", "Grundeinstellung+Brief", "Brief", "Voreinstellungen", "Verändern Sie die Voreinstellungen für neue Briefe.", "#561885",
        MenuCategorys.Grundeinstellungen, "Brief (Voreinstellungen)", "KIT7.0000", StandardScopes.Korrespondenz, IxvoTia.OfficeKit.UserAccessRights.Right.Configure, "")]
    [ServicePlugin("KIT", "KorrespondenzDiskret", "PrintAsEXCEL+Fax", typeof(IPrintRemoter))]
    [MenuListedPluginExt("KIT", "KorrespondenzDiskret", "NeuVonTemplate+Kurzbrief", "Kurzbrief", "Neu", "Erstellen Sie einen neuen Kurzbrief.", "#0F5090",
        MenuCategorys.Korrespondenz, "Kurzbrief (neu)", "KIT1.0004", StandardScopes.Korrespondenz, IxvoTia.OfficeKit.UserAccessRights.Right.Create, "")]
    [ServicePlugin("KIT", "KorrespondenzDiskret", "Print+Brief", typeof(IPrintRemoter))]
    [ServicePlugin("KIT", "KorrespondenzDiskret", "PrintAsPDF+Fax", typeof(IPrintRemoter))]
    [ServicePlugin("KIT", "KorrespondenzDiskret", "Print+Fax", typeof(IPrintRemoter))]
    [MenuListedPluginExt("KIT", "KorrespondenzDiskret", "Grundeinstellung+Kurzbrief", "Kurzbrief", "Grundeinstellungen", "Verändern Sie die Voreinstellungen für neue Kurzbriefe.", "#561885",
        MenuCategorys.Grundeinstellungen, "Kurzbrief (Voreinstellungen)", "KIT7.0003", StandardScopes.Korrespondenz, IxvoTia.OfficeKit.UserAccessRights.Right.Configure, "")]
    [ServicePlugin("KIT", "KorrespondenzDiskret", "PrintAsPDF+Brief", typeof(IPrintRemoter))]
    [ServicePlugin("KIT", "KorrespondenzDiskret", "SendAsEMail+Brief", typeof(IPrintRemoter))]
    [ServicePlugin("KIT", "KorrespondenzDiskret", "PrintAsEXCEL+Brief", typeof(IPrintRemoter))]
    [MenuListedPluginExt("KIT", "KorrespondenzDiskret", "NeuVonTemplate+EMail", "EMail", "Neu", "Erstellen Sie eine neue EMail.", "#0F5090",
        MenuCategorys.Korrespondenz, "EMail (neu)", "KIT1.0001", StandardScopes.Korrespondenz, IxvoTia.OfficeKit.UserAccessRights.Right.Create, "")]
    [GUIPlugin("KIT", "KorrespondenzDiskret", "Bearbeiten+EMail", "EMail", "bearbeiten", "Bearbeiten Sie diese EMail.", "#0F5090")]
    [GUIPlugin("KIT", "KorrespondenzDiskret", "NeuAlsKopie+EMail", "EMail", "Neu als Kopie", "Erstellen Sie eine neue EMail als Kopie einer bestehenden.", "#0F5090")]
    [MenuListedPluginExt("KIT", "KorrespondenzDiskret", "Grundeinstellung+EMail", "EMail", "Grundeinstellungen", "Verändern Sie die Voreinstellungen für neue EMails.", "#561885",
        MenuCategorys.Grundeinstellungen, "EMail (Voreinstellungen)", "KIT7.0001", StandardScopes.Korrespondenz, IxvoTia.OfficeKit.UserAccessRights.Right.Configure, "")]
    [ServicePlugin("KIT", "KorrespondenzDiskret", "Print+EMail", typeof(IPrintRemoter))]
    [ServicePlugin("KIT", "KorrespondenzDiskret", "PrintAsPDF+EMail", typeof(IPrintRemoter))]
    [ServicePlugin("KIT", "KorrespondenzDiskret", "SendAsEMail+EMail", typeof(IPrintRemoter))]
    [ServicePlugin("KIT", "KorrespondenzDiskret", "PrintAsEXCEL+EMail", typeof(IPrintRemoter))]
    [MenuListedPluginExt("KIT", "KorrespondenzDiskret", "NeuVonTemplate+Fax", "Fax", "Neu", "Erstellen Sie ein neues Fax.", "#0F5090",
        MenuCategorys.Korrespondenz, "Fax (neu)", "KIT1.0002", StandardScopes.Korrespondenz, IxvoTia.OfficeKit.UserAccessRights.Right.Create, "")]
    [GUIPlugin("KIT", "KorrespondenzDiskret", "Bearbeiten+Fax", "Fax", "bearbeiten", "Bearbeiten Sie dieses Fax.", "#0F5090")]
    public sealed partial class KorrespondenzDiskret : IxvoTia.OfficeKit.GUIBase.BaseForms.Wo5MaskOnlyInputWindow
    {
        #region types of window-presets etc.

        // Names of data fields referenced by string, kept as constants so every use shares one
        // spelling.
        const string cKorrespondenzTyp_FixedChoiceID = "KorrespondenzTyp_FixedChoiceID";
        const string FieldName_PersonID_Eigen = "PersonID_Eigen";
        const string FieldName_PersonID_Fremd = "PersonID_Fremd";
        const string FieldName_BenutzerID = "BenutzerID";
        const string FieldName_Datum = "Datum";

        #endregion

        #region mementos

        /// <summary>
        /// SearchConfigMemento
        /// </summary>
        SearchConfigMemento SearchConfig = new SearchConfigMemento();

        // Fixed memento name; unlike the format below it has no placeholders, so it is the same
        // for every instance.
        const string StaticMementoName = "KorrespondenzDiskret.Static.mem";

        // Uses placeholders 0, 1 and 4, so string.Format must be given at least five arguments;
        // arguments 2 and 3 are ignored. For example, arguments ("A","B","C","D","E") give
        // "A.B.E".
        const string ConfigMementoNameFormat = "{0}.{1}.{4}";

        #endregion

        #region members for correct color-handling of some fields where Krypton overwrites some predefined colors

        // Filled in the constructor from the palette of the hidden dummy textbox, in the Normal
        // state of the InputControlStandalone style, before anything else can change those colors.
        System.Drawing.Color Backcolor1;
        System.Drawing.Color ContentShortTextColor1;

        #endregion

        #region temporary strings

        // Starts as an empty string rather than null.
        string EigPersonInfo = string.Empty;

        #endregion

        // Rescales the pixel layout constants from the DPI in ConstsAtDpi to
        // CurrentAutoScaleDimensions and returns true, or returns false when they already match.
        // Only the height ratio is used. For example, from 96 to 144 dpi the factor is 1.5, so
        // EditorHeightDiffDefault 155 becomes Math.Round(232.5) = 232 (midpoint rounds to even)
        // and _NeededHeight_Brief 330 becomes 495. ConstsAtDpi is updated last, so a later call at
        // the same DPI does nothing.
        private bool AdjustConstsToDpi()
        {
            // this adjustment is needed once
            if (ConstsAtDpi.Equals(CurrentAutoScaleDimensions))
            {
                // The constants already fit this DPI; scaling them again would compound the
                // factor.
                return false;
            }
            // A single vertical factor is applied to every constant, so all of them are treated as
            // heights.
            float FactorHeight = CurrentAutoScaleDimensions.Height / ConstsAtDpi.Height;
            EditorHeightDiffDefault = (int)Math.Round(EditorHeightDiffDefault * FactorHeight);
            EditorHeightDiffKurzbrief = (int)Math.Round(EditorHeightDiffKurzbrief * FactorHeight);
            EditorHeightTopDefault = (int)Math.Round(EditorHeightTopDefault * FactorHeight);
            EditorHeightTopKurzbrief = (int)Math.Round(EditorHeightTopKurzbrief * FactorHeight);
            switchHeight = (int)Math.Round(switchHeight * FactorHeight);
            _NeededHeight_Min = (int)Math.Round(_NeededHeight_Min * FactorHeight);
            _NeededHeight_Fax = (int)Math.Round(_NeededHeight_Fax * FactorHeight);
            _NeededHeight_EMail = (int)Math.Round(_NeededHeight_EMail * FactorHeight);
            _NeededHeight_Brief = (int)Math.Round(_NeededHeight_Brief * FactorHeight);
            // Recording the DPI that the constants now match keeps repeated ScaleControl calls
            // from multiplying them again.
            ConstsAtDpi = CurrentAutoScaleDimensions;
            return true;
        }

        private LayoutStyle lastStateDetailed;
        // The layout style starts as simple.
        private LayoutStyle DetailedLayout = LayoutStyle.simple;

        // used to check scaling correctness
        // read before every new scaling
        private SizeF ConstsAtDpi = new SizeF(96, 96);

        private Type BC_Type;

        private KorrespondenzTyp SerialCallTyp;
        private DataSet SerialCallInitSet;
        private bool SerialCallIsTemplateSet;

        private TypedTableTypedKey<TKorrespondenz, int> CtorID = null;
        private CallbackMessages<TypedTableTypedKey<TKorrespondenz, int>> NewKorrespondenzID_Callback = null;
        private Dictionary<string, string> CtorPresets = null;

        private TableKey RelatedID = null;

        private Dictionary<string, byte[]> CtorAttachments = null;

        private PrintJobPersonEigenFremdHandling PersonEigenFremd;


        // switchHeight in pixel between the two modes
        private int EditorHeightDiffDefault = 155;
        // Like the default value above, this is a 96-dpi pixel value rescaled by
        // AdjustConstsToDpi. The Kurzbrief variants are smaller than the default ones (90 vs 155
        // here, 45 vs 81 for the top offset).
        private int EditorHeightDiffKurzbrief = 90;

        private int EditorHeightTopDefault = 81;
        private int EditorHeightTopKurzbrief = 45;

        // Also a 96-dpi value that AdjustConstsToDpi rescales along with the editor offsets.
        private int switchHeight = 900;

        // Minimum heights per document type at 96 dpi, in increasing order: minimum 182, fax 200,
        // e-mail 210, letter 330. All are rescaled by the same height factor.
        private int _NeededHeight_Min = 182;
        private int _NeededHeight_Fax = 200;
        private int _NeededHeight_EMail = 210;
        private int _NeededHeight_Brief = 330;

        private ContextMenuCreationHelper CMCHelper = new ContextMenuCreationHelper();

        private bool IsQuietEmail = false;

        #region CreateAttachmentTab
        int _PNr;
        EventHandler l;
        #endregion CreateAttachmentTab

        private EinfuegeOption EinfuegeOption_Betreff;
        private EinfuegeOption EinfuegeOption_Text;

        private OKBindingSource _AttachmentSource;

        // The order of steps matters here. Layout is suspended while the designer controls are
        // created. AutoScaleDimensions is then declared as 96 dpi with Dpi mode, so WinForms
        // scales from 96 to the screen DPI, and that scaling passes through ScaleControl and
        // AdjustConstsToDpi. ResumeLayout(false) resumes layout without forcing an immediate
        // layout pass.
        public KorrespondenzDiskret()
            : base()
        {
            SuspendLayout();
            InitializeComponent();
            // Must agree with the initial ConstsAtDpi so that the designer sizes and the pixel
            // constants start from the same base.
            AutoScaleDimensions = new SizeF(96, 96);
            AutoScaleMode = AutoScaleMode.Dpi;
            ResumeLayout(false);

            base.WorkingDataSetUsesGeloeschtFlag = true;

            AttachContextInfos();

            SetLableForeColors();

            CreateAnrede.Click += new EventHandler(CreateAnrede_Click);

            // The signature split button gets handlers both for gaining focus and for opening its
            // drop-down.
            this.BtnSignaturSplit.GotFocus += new EventHandler(BtnSignaturSplit_GotFocus);
            this.BtnSignaturSplit.DropDown += new EventHandler<ContextPositionMenuArgs>(BtnSignaturSplit_DropDown);
            // Every check box of the enclosure and request groups shares the single CheckBox_Click
            // handler.
            this.Zeichnung.Click += new EventHandler(CheckBox_Click);
            this.Prospekt.Click += new EventHandler(CheckBox_Click);
            this.Original.Click += new EventHandler(CheckBox_Click);
            this.Muster.Click += new EventHandler(CheckBox_Click);
            this.Kopie.Click += new EventHandler(CheckBox_Click);
            this.CD.Click += new EventHandler(CheckBox_Click);
            this.AnlageExtra.Click += new EventHandler(CheckBox_Click);
            this.Ruecksprache.Click += new EventHandler(CheckBox_Click);
            this.Zusendung.Click += new EventHandler(CheckBox_Click);
            this.Kenntnisnahme.Click += new EventHandler(CheckBox_Click);
            this.Stellungnahme.Click += new EventHandler(CheckBox_Click);
            this.Erledigung.Click += new EventHandler(CheckBox_Click);
            this.Anruf.Click += new EventHandler(CheckBox_Click);
            this.MitBitteExtra.Click += new EventHandler(CheckBox_Click);

            // Size changes of the whole window are routed to one handler.
            this.SizeChanged += new EventHandler(KorrespondenzDiskret_SizeChanged);

            // get the color that was overwritten
            this.Backcolor1 = OKPaletteAccess.GetBackColor1(this.dummy, PaletteBackStyle.InputControlStandalone, PaletteState.Normal);
            // Both colors are read from the same hidden dummy control and palette state, giving
            // one consistent reference for later color corrections.
            this.ContentShortTextColor1 = OKPaletteAccess.GetContentShortTextColor1(this.dummy, PaletteContentStyle.InputControlStandalone, PaletteState.Normal);

            // Reacts when the rating choice of the selected person in the customer search changes.
            Kunde.PersonBewertung_FixedChoiceIDChanged += new EventHandler(Kunde_PersonBewertung_FixedChoiceIDChanged);

            // The print and send split buttons share one focus handler.
            this.OkButtonPrintSplit.GotFocus += new EventHandler(OkButtonPrintSend_GotFocus);
            this.OkButtonSendSplit.GotFocus += new EventHandler(OkButtonPrintSend_GotFocus);

            SetBemerkungInfo();

            // Pressing Tab in the date box or the request box jumps into the editor's rich text
            // box instead of following the normal tab order.
            Datum.NextTabControl = GUIHelpers.TabControlTranslator(Editor.RtfBox);
            Bitte.NextTabControl = GUIHelpers.TabControlTranslator(Editor.RtfBox);

            // A successful customer search is handled here.
            Kunde.SearchSuccessful += new System.EventHandler(Kunde_SearchSuccessful);

            // The template search opens plugins of KorrespondenzVorlage (standard letters) for
            // new, copy and edit actions, not plugins of this window.
            this.DataBaseSearch_Templates.NewPluginID  = "KIT.KorrespondenzVorlage.NeuVonTemplate+Standardbrief"; 
            this.DataBaseSearch_Templates.NewAsCopyPluginID = "KIT.KorrespondenzVorlage.NeuAlsKopie+Standardbrief";
            this.DataBaseSearch_Templates.EditPluginID = "KIT.KorrespondenzVorlage.Bearbeiten+Standardbrief";

            // there seams to be a bug in defining the maximumLength of OKTextBoxes for validation
            Betreff.MaxLength = 255;
            Anrede.MaxLength = 100;
            Anlage.MaxLength = 50;
            Bitte.MaxLength = 50;
        }

        // Starts a new correspondence; forwards with a null existing ID and keeps the callback.
        public KorrespondenzDiskret(CallbackMessages<TypedTableTypedKey<TKorrespondenz, int>> NewKorrespondenzID_Callback)
            : this(null, NewKorrespondenzID_Callback)
        {
        }


        // Opens an existing correspondence; forwards with a null callback.
        public KorrespondenzDiskret(TypedTableTypedKey<TKorrespondenz, int> ExistingID)
            : this(ExistingID, /* Callbackerfordernis */ null)
        {
        }

        // New correspondence for a person: the person key is cast to TableKey and passed as the
        // related key, with no template and no presets.
        public KorrespondenzDiskret(CallbackMessages<TypedTableTypedKey<TKorrespondenz, int>> NewKorrespondenzID_Callback, TypedTableTypedKey<TPerson, int> PersonID)
            : this(null, NewKorrespondenzID_Callback, (TableKey)PersonID, null)
        {
        }
        
        // New correspondence from a template; forwards with null presets.
        public KorrespondenzDiskret(TypedTableTypedKey<TKorrespondenz, int> TemplateID, CallbackMessages<TypedTableTypedKey<TKorrespondenz, int>> NewKorrespondenzID_Callback)
            : this(TemplateID, NewKorrespondenzID_Callback, null)
        {
        }

        // Adds presets to the template case and passes null as the related key.
        public KorrespondenzDiskret(TypedTableTypedKey<TKorrespondenz, int> TemplateID, CallbackMessages<TypedTableTypedKey<TKorrespondenz, int>> NewKorrespondenzID_Callback, Dictionary<string, string> Presets)
            : this(TemplateID, NewKorrespondenzID_Callback, null, Presets)
        {
        }

        // Rescales the layout constants before the base scales the controls; the return value of
        // AdjustConstsToDpi is not needed here.
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            AdjustConstsToDpi();
            base.ScaleControl(factor, specified);
        }

        // Maps each started Process to a string; starts empty.
        System.Collections.Generic.Dictionary<Process, string> OpenAttachementProcesses = new Dictionary<Process, string>();

        #region controls

        private IContainer components;
        private OKSplitContainer SplitContainer;
        private OKHeaderGroupForMask HGrpSchriftverkehrSuchen;
        private OKHeaderGroupForMask HGrpKunde;
        private OKMaskSearch Kunde;
        private OKHeaderGroupForMask HGrpDokument;
        private OKButton LetzterInhalt;
        private OKButton AnEmpfaenger;
        private OKButton LetzterAnEmpfaenger;
        private OKButton StandardbriefSuchen;
        private LateBinder lateBinder1;
        private System.Windows.Forms.Label AnredeLbl;
        private OKTextbox Anrede;
        private System.Windows.Forms.Label BetreffLbl;
        private OKTextboxLight Betreff;
        private System.Windows.Forms.Label DateLbl;
        private OKDateBox Datum;
        private ButtonSpecAny CreateAnrede;
        private OKSplitContainer SplitContainerEditor;
        private OKRichTextEditorLight Editor;
        private OKCheckBox Muster;
        private OKCheckBox Prospekt;
        private OKCheckBox Zeichnung;
        private OKBorderEdge DivMitDerBitteUm;
        private OKBorderEdge DivAlsAnlage;
        private OKCheckBox AnlageExtra;
        private OKCheckBox CD;
        private OKCheckBox Kopie;
        private OKTextboxLight Bitte;
        private OKCheckBox MitBitteExtra;
        private OKCheckBox Anruf;
        private OKCheckBox Erledigung;
        private OKCheckBox Stellungnahme;
        private OKCheckBox Kenntnisnahme;
        private OKCheckBox Zusendung;
        private OKCheckBox Ruecksprache;
        private OKTextboxLight Anlage;
        private OKCheckBox Original;
        private OKDetailBusinessObjectToControlBinder KorrespondenzZusatzToControl;
        private OKDetailBusinessObjectToControlBinder.DetailBinding DB_PNr;
        private OKDetailBusinessObjectToControlBinder.DetailBinding DB_Anlage;
        private OKDetailBusinessObjectToControlBinder.DetailBinding DB_Bitte;
        private OKDetailBusinessObjectToControlBinder KorrespondenzZusaetzeToControlBinder;
        private OKDetailBusinessObjectToControlBinder.DetailBinding DB_Fax;
        private OKDetailBusinessObjectToControlBinder.DetailBinding DB_Email;
        private OKDataBaseSearch DataBaseSearch_Korrespondenz;
        private OKDataBaseSearch.SearchTrigger_Click searchTrigger_LetzterAnEmpfaenger;
        private OKDataBaseSearch.SearchTrigger_Click searchTrigger_AnEmpfaenger;
        private OKDataBaseSearch.SearchTrigger_Click searchTrigger_LetzterInhalt;
        private OKSearchDataSetDefinition_PluginOwned SearchDataSetDefinition_KorrespondenzFull;
        private OKSearchDataSetDefinition_PluginOwned SearchDataSetDefinition_KorrespondenzTop;
        private OKButton AlleBriefeSuchen;
        private System.Windows.Forms.Label AlsAnlageLbl;
        private System.Windows.Forms.Label MitDerBitteUmLbl;
        private ButtonSpecHeaderGroup BtnSpcBewertung;
        private System.Windows.Forms.Label AnhangLbl;
        private OKGroup AnhaengeGrp;
        private FlowLayoutPanel Anhaenge;
        private OKButton BtnAnhangHinzufügen;
        private OKSplitButton AttachmentButtonTemplate;
        private KryptonContextMenuItem AttachmentItemSaveAs;
        private KryptonContextMenuItem AttachmentItemDelete;
        private KryptonContextMenuItem AttachmentItemOpen;
        private OKDataBaseSearch DataBaseSearch_Templates;
        private OKDataBaseSearch.SearchTrigger_Click searchTrigger_Standardbrief;
        private OKSearchDataSetDefinition_PluginOwned okSearchDataSetDefinition_Standardbrief;
        private OKSearchDataSetDefinition_PluginOwned okSearchDataSetDefinition_KorrespondenzFast;
        private OKDataBaseSearch.SearchTrigger_Click searchTrigger_AllCorrespondence;
        // The constructor reads the standalone input palette colors from this control.
        private OKTextbox dummy;
        private OKDetailBusinessObjectToControlBinder.DetailBinding DB_DatumVersand;
        private OKDateBox DatumVersand;
        private OKCommand CmdClearPerson;
        private ButtonSpecHeaderGroup BtnSpcClearPerson;
        private OwnedSearchDefinitionExtender ownedSearchDefinitionExtender1;
        private OKSplitButton BtnSignaturSplit;

        #endregion
    }
}
