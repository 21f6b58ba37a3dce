using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.Communication;
using static IxvoTia.OfficeKit.Plugin.SettingsManager;
using IxvoTia.OfficeKit.Printing;
using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.GUITools;
using Printing = IxvoTia.OfficeKit.Printing;
using Helpers = IxvoTia.OfficeKit.Helpers;
namespace IxvoTia.Wo5.Zahlungsverkehr
{
    using Wo5MaskOnlyInputWindow = IxvoTia.OfficeKit.GUIBase.BaseForms.Wo5MaskOnlyInputWindow;
    public sealed partial class ZahlungsVorgangDiskret : Wo5MaskOnlyInputWindow
    {
        ContextMenuCreationHelper CMCHelper = new ContextMenuCreationHelper();

        /// <summary>
        /// Builds and styles the form's controls and wires its event handlers; every other
        /// constructor chains to this one through the overload that takes presets, so it runs
        /// before any ID, callback or preset is stored.
        /// </summary>
        public ZahlungsVorgangDiskret() : base()
        {
            // Layout is suspended so that building the controls and hiding some of them cause no
            // layout pass in between; ResumeLayout(false) at the end resumes without forcing an
            // immediate pass.
            this.SuspendLayout();
            InitializeComponent();
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            // AutoScaleFactor compares the current screen DPI with the 96 DPI design base set just
            // above, so at 144 DPI its width is 1.5 and the detail border controls and the
            // IBAN/BIC labels of Kunde are hidden; at exactly 96 DPI they stay visible.
            if (AutoScaleFactor.Width != 1.0f)
            {
                BE_Detail_B.Visible = false;
                BE_Detail_L.Visible = false;
                BE_Detail_R.Visible = false;
                BE_Detail_T.Visible = false;
                Kunde.IBANLbl.Visible = false;
                Kunde.BICLbl.Visible = false;
            }
            this.ResumeLayout(false);
            WorkingDataSetUsesGeloeschtFlag = true;
            AttachContextInfos();
            SetGridLayout(DGVVZweck, GridAppearance.MasterEditable_NoAutomticLayout);
            // Without the grid's blank new-row at the bottom, rows of DGVVZweck can only come from
            // code.
            DGVVZweck.AllowUserToAddRows = false;
            // RowLeave and RowEnter share one handler, so it runs both when a row is left and when
            // the next one is entered.
            DGVVZweck.RowLeave += new DataGridViewCellEventHandler(DGVVZweck_RowEnterRowLeave);
            DGVVZweck.RowEnter += new DataGridViewCellEventHandler(DGVVZweck_RowEnterRowLeave);
            
            EigenesKontoInfoLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            BeschreibungLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            NachNameLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            BLZLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            BankLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            KontonummerLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            DatumLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            ValutaLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            VZweck1Lbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            VZweck2Lbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            BetragLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            NNBetragLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            BemerkungLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            StueckLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            ScheckbetragLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            PanelUebEigUebNN.StateNormal.Color1 = Wo5Colors.HeaderGroupForMaskColorActive;

            // Solid style paints the panel in Color1 alone, the colour set just above.
            PanelUebEigUebNN.StateNormal.ColorStyle = PaletteColorStyle.Solid;
            EigenesKonto.SelectedIndexChanged += new EventHandler(EigenesKonto_SelectedIndexChanged);
            EigenesKonto.EditButtonClick += new OKCombobox.EditButtonClickHandler(EigenesKonto_EditButtonClick);
            Kunde.PersonBewertung_FixedChoiceIDChanged += new EventHandler(Kunde_PersonBewertung_FixedChoiceIDChanged);
            SetBemerkungInfo();
            // Both palette values are read once here and kept in fields for later use.
            Backcolor1 = OKPaletteAccess.GetBackColor1(dummy, PaletteBackStyle.ControlToolTip, PaletteState.Normal);
            ContentShortTextColor1 = OKPaletteAccess.GetContentShortTextColor1(dummy, PaletteContentStyle.LabelSmall, PaletteState.Normal);
            // These fields get the shared info colours rather than the normal input colours.
            GUIHelpers.SetInputControlInfoStyle(EKontoInhaber, Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor);
            GUIHelpers.SetInputControlInfoStyle(ENachName, Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor);
            GUIHelpers.SetInputControlInfoStyle(EBLZ, Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor);
            GUIHelpers.SetInputControlInfoStyle(EBank, Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor);
            GUIHelpers.SetInputControlInfoStyle(EIBAN, Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor);
            GUIHelpers.SetInputControlInfoStyle(EBIC, Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor);
            GUIHelpers.SetInputControlInfoStyle(EKontonummer, Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor);
            // Tabbing out of either Kunde field, Ort or Kontonummer, moves focus on to
            // EigenesKonto.
            Kunde._Ort.NextTabControl = GUIHelpers.TabControlTranslator(EigenesKonto);
            Kunde._Kontonummer.NextTabControl = GUIHelpers.TabControlTranslator(EigenesKonto);
            VZweck1.MaxLength = 54; //34 + 10 + 10
            VZweck2.MaxLength = 54; //34 + 10 + 10
            Bemerkung.MaxLength = 50;
        }

        /// <summary>
        /// Passes null as the template, so only the callback is kept.
        /// </summary>
        public ZahlungsVorgangDiskret(CallbackMessages<TypedTableTypedKey<TZahlungsverkehrVorgang, int>> NewZahlungsVorgangID_Callback)
            : this(null, NewZahlungsVorgangID_Callback)
        { }

        /// <summary>
        /// The existing ID ends up in the same CtorID field that the overload below uses for a
        /// template ID, with no callback.
        /// </summary>
        public ZahlungsVorgangDiskret(TypedTableTypedKey<TZahlungsverkehrVorgang, int> ExistingID)
            : this(ExistingID, null)
        { }

        public ZahlungsVorgangDiskret(TypedTableTypedKey<TZahlungsverkehrVorgang, int> TemplateID, CallbackMessages<TypedTableTypedKey<TZahlungsverkehrVorgang, int>> NewZahlungsVorgangID_Callback)
            : this(TemplateID, NewZahlungsVorgangID_Callback, null)
        {
        }

        public ZahlungsVorgangDiskret(TypedTableTypedKey<TZahlungsverkehrVorgang, int> TemplateID, CallbackMessages<TypedTableTypedKey<TZahlungsverkehrVorgang, int>> NewZahlungsVorgangID_Callback,
            Dictionary<string, string> Presets)
            : this()
        {
            // The arguments are only stored here; nothing is loaded from them at this point.
            CtorID = TemplateID;
            this.NewZahlungsVorgangID_Callback = NewZahlungsVorgangID_Callback;
            CtorPresets = Presets;
        }

        /// <summary>
        /// Prepares the form for serial use without showing it: settings and arguments are set
        /// first, then Initialize and OnLoad run in that order, and the resulting data set is kept.
        /// Returns true once all of these steps have run.
        /// </summary>
        internal bool SerialCallInit(FrameworksGlobalObjects ObjectBag, TypedTableTypedKey<TZahlungsverkehrVorgang, int> TemplateID, ZahlungsverkehrTyp Typ, Dictionary<string, string> Presets, SettingsDictionaryContainer GlobalSettings)
        {
            PersistedGlobalSettings.Settings = GlobalSettings;

            CtorID = TemplateID;
            CtorPresets = Presets;
            SerialCallTyp = Typ;

            // PrintOwner is the enum's default value cast to string, so a default value of another
            // type makes this cast throw.
            configIdF = Helpers.EnumProperties<ZahlungsverkehrTyp>.GetDisplay(SerialCallTyp);
            configIdP = "NeuVonTemplate";
            PrintOwner = (string)Helpers.EnumProperties<ZahlungsverkehrTyp>.GetDefaultValue(SerialCallTyp);
            Initialize(null, ObjectBag);
            // OnLoad is called directly because the form is not shown, so the Load handling runs
            // anyway.
            OnLoad(EventArgs.Empty);

            SerialCallIsTemplateSet = true;
            // Copy takes both schema and rows, giving an independent snapshot of the data state
            // just after loading.
            SerialCallInitSet =  WorkingDataSet.Copy();

            return true;
        }

        /// <summary>
        /// Starts a serial run: full setup, then the row's data, then printing through the remote
        /// print path with the given window handle. Cancelled is returned if either init step
        /// fails.
        /// </summary>
        internal Printing.KitPrintJobResult SerialCallFirstPrintWithInitData(IntPtr WndHandle, FrameworksGlobalObjects ObjectBag, TypedTableTypedKey<TZahlungsverkehrVorgang, int> TemplateID, ZahlungsverkehrTyp Typ, Dictionary<string, string> Presets, SettingsDictionaryContainer GlobalSettings, DataRow SourceRow)
        {
            if(!SerialCallInit(ObjectBag, TemplateID, Typ, Presets, GlobalSettings))
            {
                return Printing.KitPrintJobResult.Cancelled;
            }

            if (!SerialCallDataInit(SourceRow))
            {
                return Printing.KitPrintJobResult.Cancelled;
            }

            // The first print runs with this flag false, while follow-up prints set it true.
            IsQuietEigenUeberweisung = false;

            Printing.KitPrintJobResult Result = ((IPrintRemoter)this).InvokeRemotePrinting(WndHandle, true);

            return SerialCallPrintResult(Result);
        }

        /// <summary>
        /// Reuses the form set up by SerialCallFirstPrintWithInitData, since SerialCallInit is not
        /// called here; only the row's data is loaded before printing.
        /// </summary>
        internal Printing.KitPrintJobResult SerialCallFollowUpPrintWithInitData(DataRow SourceRow)
        {
            if (!SerialCallDataInit(SourceRow))
            {
                return Printing.KitPrintJobResult.Cancelled;
            }
            IPrintAdapter PrintAgent = this;
            Printing.KitPrintJobResult Result = Printing.KitPrintJobResult.Uncalled;
            IsQuietEigenUeberweisung = true;
            // PerformPrintJob is called again for as long as it reports Uncalled; any other result
            // ends the loop.
            while(Result == Printing.KitPrintJobResult.Uncalled)
            {
                Result = PerformPrintJob(PrintAgent, PrintAgent.PrintJobInfos, WorkingDataSet);
            }
            return SerialCallPrintResult(Result);
        }

        internal bool SerialCallStoreZahlungsVorgangData()
        {
            // With a successful print, Gedruckt receives the text "True" before the save, so that
            // state is stored with the record.
            if (SuccesFullPrinted)
                Gedruckt.Text = true.ToString();

            // The caller gets the save's result unchanged.
            return SaveDataSetImp();
        }

        /// <summary>
        /// A result other than Printed becomes Done when the job targets a file or the print view;
        /// for example, Cancelled with target File returns Done, while Cancelled with a printer
        /// target stays Cancelled. Printed is passed through as is.
        /// </summary>
        Printing.KitPrintJobResult SerialCallPrintResult(Printing.KitPrintJobResult Result)
        {
            if (Result != Printing.KitPrintJobResult.Printed)
            {
                Printing.PrintJob jobInfos = ((IPrintAdapter)this).PrintJobInfos;

                if (jobInfos.OutputTarget == Printing.PrintJob.Targets.File || jobInfos.OutputTarget == Printing.PrintJob.Targets.PrintView)
                    return Printing.KitPrintJobResult.Done;
            }
            return Result;
        }
    }
}
