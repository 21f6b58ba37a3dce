/*
 * Builds and runs the input mask for a single article, with a general page and a price calculation
 * page. The default constructor lays out the controls, styles the read-only price levels, and
 * wires edit buttons, price buttons and tab order. The other constructors chain into it and only
 * store a template or existing ID, a callback and presets for later use. OnShown must run after
 * construction: it focuses the first required field, subscribes every editable control to
 * SetIsDirty and then clears IsDirty, so only changes made after the form is shown count as edits.
 */
namespace IxvoTia.Wo5.Artikel
{
    using IxvoTia.OfficeKit.Business;
    using IxvoTia.OfficeKit.Business.BusinessGUI;
    using IxvoTia.OfficeKit.Config;
    using IxvoTia.OfficeKit.DataBase;
    using IxvoTia.OfficeKit.DataBase.DataTableTyping;
    using IxvoTia.OfficeKit.GUIBase.BaseForms;
    using IxvoTia.OfficeKit.Krypton.Toolkit;
    using IxvoTia.OfficeKit.Plugin;
    using IxvoTia.OfficeKit.Plugin.Communication;
    using static IxvoTia.OfficeKit.Shared.DataColumnParser;
    using static IxvoTia.OfficeKit.UserAccessRights;
    using IxvoTia.Wo5.Artikel;
    using IxvoTia.Wo5.Constants;
    using IxvoTia.Wo5.GUITools;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Windows.Forms.Layout;

    public sealed partial class ArtikelDiskret : Wo5MaskOnlyInputWindow
    {
        #region Fields

        /// <summary>
        /// Page name passed to FocusFirstNeededControl in OnShown to choose where initial focus
        /// goes.
        /// </summary>
        private const string PageName_PageAllgemein = "PageAllgemein";
        /// <summary>
        /// The string value matches the PagePreiskalkulation page field, not the constant's own
        /// name, so lookups by this constant target that page.
        /// </summary>
        private const string PageName_PageKalkulationUndLieferant = "PagePreiskalkulation";
        private const string ArtikelTyp_FixedChoiceID = "ArtikelTyp_FixedChoiceID";
        ContextMenuCreationHelper CMCHelper = new ContextMenuCreationHelper();
        private System.Type BC_Type;
        /// <summary>
        /// Set only by the four-argument constructor from its TemplateID; it stays null when the
        /// form is built through the callback-only constructor.
        /// </summary>
        private TypedTableTypedKey<TArtikel, int> CtorID;
        /// <summary>
        /// Stays null when the form is built through the ExistingID-only constructor, so any code
        /// using it has to handle the null case.
        /// </summary>
        private CallbackMessages<TypedTableTypedKey<TArtikel, int>> NewArtikelID_Callback;
        /// <summary>
        /// Only the four-argument constructor can supply a non-null dictionary; every shorter
        /// constructor passes null through the chain.
        /// </summary>
        private Dictionary<string, string> CtorPresets;
        private bool IsInsideCalculation;
        private bool CalculationActive;
        private bool InvokedVKDetailsToControlBinder_FilteredSource_ListChanged;
        private object EKSender;
        /// <summary>
        /// Grid column indexes start at -1 and keep that value until something assigns a real
        /// index.
        /// </summary>
        private int nettoPreisColIndex = -1;
        private int prozentColIndex = -1;
        private int bruttoPreisColIndex = -1;
        private bool RefreshingDataSet;
        private Dictionary<int, object> PercentOfEKBuffer = new Dictionary<int, object>();

        #endregion

        #region Controls

        private System.ComponentModel.IContainer components;
        private OKHeaderGroupForMask HGrpHauptdaten;
        private System.Windows.Forms.Label MatchcodeLbl;
        private System.Windows.Forms.Label EANCodeLbl;
        private System.Windows.Forms.Label BruttoLbl;
        private System.Windows.Forms.Label NettoLbl;
        private System.Windows.Forms.Label EKLbl;
        private System.Windows.Forms.Label BestandFreiLbl;
        private System.Windows.Forms.Label MWStLbl;
        private System.Windows.Forms.Label EinheitLbl;
        private System.Windows.Forms.Label ArtikelnummerLbl;
        private OKFormatBox BestandFrei;
        private OKTextboxLight Artikelnummer;
        private OKFormatBox EK;
        private OKTextboxLight Matchcode;
        private OKFormatBox BruttoVK1;
        private OKFormatBox NettoVK1;
        private System.Windows.Forms.Label BezeichnungLbl;
        private OKTextboxLight Bezeichnung;
        private OKCombobox Einheit;
        private OKCombobox MWSt;
        private OKHeaderGroupForMask HGrpZusaetze;
        private System.Windows.Forms.Label GruppenLbl;
        private OKCheckListBox Gruppen;
        private OKTextboxLight EANCode;
        private OKFormatBox Tiefe;
        private System.Windows.Forms.Label TiefeLbl;
        private OKFormatBox Hoehe;
        private OKFormatBox Breite;
        private System.Windows.Forms.Label BreiteLbl;
        private System.Windows.Forms.Label HoeheLbl;
        private System.Windows.Forms.Label GewichtLbl;
        private OKFormatBox Gewicht;
        private OKButton GruppenEdit;
        private OKHeaderGroupForMask HGrpLieferant;
        private OKHeaderGroupForMask HGrpKalkulation;
        private System.Windows.Forms.Label LagerortLbl;
        private OKCombobox Lagerort;
        private OKMaskSearch Lieferant;
        private System.Windows.Forms.Label ArtikelnummerBeiLieferantLbl;
        private OKTextboxLight ArtikelnummerBeiLieferant;
        private System.Windows.Forms.Label MWSt1Lbl;
        private System.Windows.Forms.Label EK1Lbl;
        private OKFormatBox EK1;
        private OKGroup GroupKalkulation;
        private OKGrid DGVKalkulation;
        private OKCombobox MWSt1;
        private LateBinder lateBinder1;
        private OKDetailBusinessObjectToControlBinder BestandDetailsToControlBinder;
        private OKDetailBusinessObjectToControlBinder.DetailBinding DB_Bestand;
        private OKDetailBusinessObjectToControlBinder.DetailBinding DB_LagerOrt;
        private OKDetailBusinessObjectToControlBinder VKDetailsToControlBinder;
        private OKDetailBusinessObjectToControlBinder.DetailBinding DB_NettoVK1;
        private OKDetailBusinessObjectToControlBinder.DetailBinding DB_BruttoVK1;
        private OKDetailBusinessObjectToControlBinder EKDetailsToControlBinder;
        private OKDetailBusinessObjectToControlBinder.DetailBinding DB_EK;
        private System.Windows.Forms.Label FesterAufschlagLbl;
        private OKFormatBox Marge;
        private System.Windows.Forms.Label MWStWert;
        private System.Windows.Forms.Label MWStWert1;
        private OKDetailBusinessObjectToControlBinder.DetailBinding DB_Marge;
        private OKDetailBusinessObjectToControlBinder.DetailBinding DB_NummerDort;
        private OKDetailBusinessObjectToControlBinder ArtikelZusätzeToControlBinder;
        private OKDetailBusinessObjectToControlBinder.DetailBinding DB_MatchCode;
        private OKDetailBusinessObjectToControlBinder.DetailBinding DB_EANCode;
        private OKDetailBusinessObjectToControlBinder.DetailBinding DB_Gewicht;
        private OKDetailBusinessObjectToControlBinder.DetailBinding DB_Breite;
        private OKDetailBusinessObjectToControlBinder.DetailBinding DB_Hoehe;
        private OKDetailBusinessObjectToControlBinder.DetailBinding DB_Tiefe;
        private OKFixedSizeDetailBindingList FixedSizeBindingList_PreisGruppe;
        private System.Windows.Forms.Label KalkulationLbl;
        private OKTextboxLight EANCodePruefziffer;
        private System.Windows.Forms.Label EANCodePruefzifferLbl;
        private System.Windows.Forms.Label EANCodeErgebnisLbl;
        private System.Windows.Forms.Label EANCodeStellenInfoLbl;
        private System.Windows.Forms.Label EANCodePlusLbl;
        private System.Windows.Forms.Label DecimalplacesLbl;
        private OKNumericUpDown Decimalplaces;
        private ButtonSpecAny BtnSpecDefaultDecimalplaces;
        private OKDetailBusinessObjectToControlBinder.DetailBinding DB_LieferantID;
        private OKButton BtnStandardPreisStufenEinlesen;
        private System.Windows.Forms.Label KalkulationInfoLbl;
        private OKSplitButton BtnPreiseBerechnen;
        private OKFormatBox NettoVK5;
        private OKFormatBox NettoVK4;
        private OKFormatBox NettoVK3;
        private OKFormatBox NettoVK2;
        private System.Windows.Forms.Label VK5Lbl;
        private System.Windows.Forms.Label VK4Lbl;
        private System.Windows.Forms.Label VK3Lbl;
        private System.Windows.Forms.Label VK2Lbl;
        private System.Windows.Forms.Label VK1Lbl;
        private OKFormatBox BruttoVK5;
        private OKFormatBox BruttoVK4;
        private OKFormatBox BruttoVK3;
        private OKFormatBox BruttoVK2;
        private OKBorderEdge BE_Preis;
        private OKButton PreisGruppenEdit;
        private OKPage PageAllgemein;
        private OKPage PagePreiskalkulation;
        private OKButton BtnVorhandeneErzeugen;
        private OKButton BtnAlleErzeugen;
        private System.Windows.Forms.Label BerechungsInfoLbl;
        private System.Windows.Forms.Label FesterAufschlagInfoLbl;
        private System.Windows.Forms.Label CalculateWeiterPreise;
        private ButtonSpecAny BtnSpcInfo;
        private ButtonSpecAny BtnSpcTiefeInfo;
        private ButtonSpecAny BtnSpcHoeheInfo;
        private ButtonSpecAny BtnSpcBreiteInfo;
        private KryptonDataGridViewTextBoxColumn PreisgruppeColumn;
        private OKPercentColumn ProzentVonEKColumn;
        private System.Windows.Forms.DataGridViewImageColumn TriggerRowCalcColumn;

        #endregion

        #region Constructors

        /// <summary>
        /// Base constructor that every other overload reaches through this(), so all controls,
        /// styles and event hookups exist before those overloads store their arguments.
        /// </summary>
        public ArtikelDiskret()
        {
            // Suspending layout around InitializeComponent and the DPI settings avoids a layout
            // pass per control; ResumeLayout(false) re-enables layout without forcing an immediate
            // pass.
            SuspendLayout();
            InitializeComponent();
            // A 96 DPI base with AutoScaleMode.Dpi makes WinForms scale the designed sizes by the
            // ratio of the actual screen DPI to 96, e.g. a 100 px width becomes 150 px at 144 DPI.
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            ResumeLayout(false);

            // OnContextInformation erzeugt und verbindet Controls. Deshalb nne Zeile davor platzieren.
            AttachContextInfos();

            // InitControls
            SetLableForeColors();

            // Grids
            SetGridLayout(this.DGVKalkulation, GridAppearance.SettingsEditable);
            // Without this the calculation grid would show an empty new-row line for manual
            // additions.
            DGVKalkulation.AllowUserToAddRows = false;

            // Infos
            NettoVK2.SetInputControlInfoStyle(Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor);
            // Only price level 1 keeps the normal input look; levels 2 to 5 (net and gross) get
            // the info colours like NettoVK2 above.
            NettoVK3.SetInputControlInfoStyle(Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor);
            NettoVK4.SetInputControlInfoStyle(Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor);
            NettoVK5.SetInputControlInfoStyle(Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor);

            BruttoVK2.SetInputControlInfoStyle(Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor);
            BruttoVK3.SetInputControlInfoStyle(Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor);
            BruttoVK4.SetInputControlInfoStyle(Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor);
            BruttoVK5.SetInputControlInfoStyle(Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor);

            // The EAN check digit box gets the same info style as the derived price levels.
            EANCodePruefziffer.SetInputControlInfoStyle(Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor);

            // Some events
            OkNavigatorContent.SelectedPageChanged += OkNavigatorContent_SelectedPageChanged;
            // The OK split button gets a focus handler in addition to the navigator page-change
            // handler above.
            OkButtonOKSplit.GotFocus += OkButtonOKSplit_GotFocus;

            Einheit.EditButtonClick += Einheit_EditButtonClick;
            MWSt.EditButtonClick += MWSt_EditButtonClick;
            // Both VAT combos share one edit handler, so changes made there apply to either page.
            MWSt1.EditButtonClick += MWSt_EditButtonClick;
            Lagerort.EditButtonClick += Lagerort_EditButtonClick;

            GruppenEdit.Click += GruppenEdit_Click;
            PreisGruppenEdit.Click += PreisGruppenEdit_Click;

            // The VAT value labels raise TextChanged when their text is set, which lets code react
            // to the displayed rate on both pages.
            this.MWStWert.TextChanged += new System.EventHandler(this.MWStWert_TextChanged);
            this.MWStWert1.TextChanged += new System.EventHandler(this.MWStWert1_TextChanged);

            this.EANCode.TextChanged += new System.EventHandler(this.EANCode_TextChanged);

            this.BtnSpecDefaultDecimalplaces.Click += new System.EventHandler(this.BtnSpecDefaultDecimalplaces_Click);

            //Disable StandardPreisBerechnung
            BtnPreiseBerechnen.Visible = false;
            // With the split button hidden, both create buttons share BtnPreiseBerechnen_Click, so
            // that handler has to tell them apart by sender if they are meant to behave
            // differently.
            this.BtnAlleErzeugen.Click += new System.EventHandler(this.BtnPreiseBerechnen_Click);
            this.BtnVorhandeneErzeugen.Click += new System.EventHandler(this.BtnPreiseBerechnen_Click);

            // Tabreihenfolge verändern
            Lieferant.Suchfeld.NextTabControl = GUIHelpers.TabControlTranslator(ArtikelnummerBeiLieferant);
            // Tab chain: supplier search goes to the supplier's article number, then straight to
            // the OK button, skipping any controls in between.
            ArtikelnummerBeiLieferant.NextTabControl = OkButtonOK;
            // Leaving the fixed-surcharge field moves focus into the calculation grid rather than
            // the next control in designer order.
            Marge.NextTabControl = DGVKalkulation;
            // Leaving the gross price of level 1 moves focus to the match code field on the
            // general page.
            BruttoVK1.NextTabControl = GUIHelpers.TabControlTranslator(Matchcode);

            // HACK: Spalten der FixedSizeList die von anderen Spalten abhängen sind als ReadOnly markiert. Ohne diese Änderung können
            // die Gruppen nicht gelöscht werden, weil der DeletedButton der zugehörigen Gruppe ausgeblendet wird.
            // Im EventHandler wird herausgefunden, welche Spalten abhängig sind und welche nicht.
            this.FixedSizeBindingList_PreisGruppe.UseDetailBindingForDeleteCheck += FixedSizeBindingList_PreisGruppe_UseDetailBindingForDeleteCheck;

            // Kckeriger Hack! WArum gibt es nur einen MaxLenght-Wert obwohl der Unterbau zwei gibt (1. int=AllowedLength; 2. int=UsedLength)?
            this.Artikelnummer.MaxLength = 50;
            // The match code and EAN code are both capped at 13 characters, while both article
            // number fields are capped at 50.
            this.Matchcode.MaxLength = 13;
            this.EANCode.MaxLength = 13;
            this.ArtikelnummerBeiLieferant.MaxLength = 50;
        }

        /// <summary>
        /// Decides per bound column whether the fixed-size price group list uses that column when
        /// checking if a group may be deleted. The column name is parsed and only the net and gross
        /// price columns opt in; for example a binding whose ExtDataColumnName is "Brutto" sets
        /// UseDetailBinding to true, and any other name sets it to false. This way the dependent
        /// read-only columns do not hide a group's delete button.
        /// </summary>
        private void FixedSizeBindingList_PreisGruppe_UseDetailBindingForDeleteCheck(object sender, OKFixedSizeDetailBindingList.UseDeleteCheckEventArgs e)
        {
            // Prüfung ob eine Preisgruppe gelöscht werden kann, über DB_Netto checken
            DataColumnParseResult parseResult = new DataColumnParseResult(e.DetailBinding.ColumnName);
            switch (parseResult.ExtDataColumnName)
            {
                case "Netto":
                case "Brutto":
                    e.UseDetailBinding = true;
                    break;

                default:
                    e.UseDetailBinding = false;
                    break;
            }
        }

        /// <summary>
        /// No template or existing ID is passed, only the callback, so CtorID stays null.
        /// </summary>
        public ArtikelDiskret(CallbackMessages<TypedTableTypedKey<TArtikel, int>> NewArtikelID_Callback) : this(null, NewArtikelID_Callback) { }

        /// <summary>
        /// An existing ID without a callback, so NewArtikelID_Callback stays null.
        /// </summary>
        public ArtikelDiskret(TypedTableTypedKey<TArtikel, int> ExistingID) : this(ExistingID, null) { }

        // Ctor für AOS.GModul. Wird verwendet für die Editierung bzw. Anzeige von aktuellen Einzelartikeln oder um einen neuen Einzelartikel als Kopie eines bestehenden zu erstellen.
        public ArtikelDiskret(TypedTableTypedKey<TArtikel, int> TemplateID, CallbackMessages<TypedTableTypedKey<TArtikel, int>> NewArtikelID_Callback) : this(TemplateID, NewArtikelID_Callback, null) { }

        // Ctor für AOS.GModul. Wird verwendet für die Erstllung eines neuen Einzelartikels vom Template aus.
        public ArtikelDiskret(TypedTableTypedKey<TArtikel, int> TemplateID, CallbackMessages<TypedTableTypedKey<TArtikel, int>> NewArtikelID_Callback, Dictionary<string, string> Presets) : this()
        {
            // The fields are only stored here; the controls already exist through this(), and no
            // data is loaded inside the constructor.
            this.CtorID = TemplateID;
            this.NewArtikelID_Callback = NewArtikelID_Callback;

            this.CtorPresets = Presets;
        }

        #endregion

        #region Control Eventhandling

        /// <summary>
        /// Adds nothing to the base behaviour; the override only forwards to the base handler.
        /// </summary>
        protected override void OnContextInformation(object sender, OKInfoEventArgs e)
        {
            base.OnContextInformation(sender, e);
        }

        private void AttachContextInfos()
        {
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Runs when the form is first shown; the order is focus, subscriptions, clearing the dirty
        /// flag, then the base call.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            // Focuses the first required control on the general page.
            FocusFirstNeededControl(PageName_PageAllgemein);
            // Leaving the article number field runs CustomPluginTitle on every LostFocus, not only
            // when the text has changed.
            Artikelnummer.LostFocus += CustomPluginTitle;

            // Komsiche Update Logik
            Artikelnummer.TextChanged += this.SetIsDirty;
            // The dirty handlers are added only here, after construction, so values set while the
            // form is built do not mark it as changed.
            Bezeichnung.TextChanged += this.SetIsDirty;
            Einheit.SelectedIndexChanged += this.SetIsDirty;
            BestandFrei.TextChanged += this.SetIsDirty;
            Lagerort.SelectedIndexChanged += this.SetIsDirty;
            EK.TextChanged += this.SetIsDirty;
            NettoVK1.TextChanged += this.SetIsDirty;
            MWSt.SelectedIndexChanged += this.SetIsDirty;
            // SelectionChangeCommitted fires only when the user picks an entry, unlike
            // SelectedIndexChanged, which also fires when code changes the selection; both VAT
            // combos share this handler.
            MWSt.SelectionChangeCommitted += this.MWSt_SelectionChangeCommitted;
            BruttoVK1.TextChanged += this.SetIsDirty;
            Matchcode.TextChanged += this.SetIsDirty;
            EANCode.TextChanged += this.SetIsDirty;
            Gewicht.TextChanged += this.SetIsDirty;
            Breite.TextChanged += this.SetIsDirty;
            Hoehe.TextChanged += this.SetIsDirty;
            Tiefe.TextChanged += this.SetIsDirty;
            // For the group checklist only a change of the selected entry marks the form dirty;
            // this line does not subscribe to check-state changes.
            Gruppen.SelectedIndexChanged += this.SetIsDirty;
            EK1.TextChanged += this.SetIsDirty;
            MWSt1.SelectedIndexChanged += this.SetIsDirty;
            MWSt1.SelectionChangeCommitted += this.MWSt_SelectionChangeCommitted;
            Marge.TextChanged += this.SetIsDirty;
            // The decimal places spinner reports through ValueChanged, and the supplier search
            // through PersonIDChanged, instead of TextChanged.
            Decimalplaces.ValueChanged += this.SetIsDirty;
            Lieferant.PersonIDChanged += this.SetIsDirty;
            ArtikelnummerBeiLieferant.TextChanged += this.SetIsDirty;

            // Clearing the flag after all subscriptions and before base.OnShown discards any dirty
            // state set earlier, so the form opens as unchanged.
            base.IsDirty = false;
            base.OnShown(e);
        }

        #endregion
    }
}
