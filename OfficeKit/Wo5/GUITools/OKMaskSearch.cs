/*
 * A WinForms user control for searching and entering a person's data: salutation, title, name,
 * company, address, delivery address, bank details, fax and e-mail. It keeps its panel spacing in
 * step with the display DPI. It wires lookup searches for salutation, title, country and postal
 * code. It controls two optional commands, edit and create-as-new, whose enabled and visible state
 * follows PersonID, ManualInput, InsideSearchResult and the user's right to edit customers. The
 * field-change events that drive both commands are subscribed once, when the first command is
 * attached. They are removed when the last one is detached. Edit_Click runs a plugin call session
 * with the current field values and takes back the person id it returns.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;

using IxvoTia.OfficeKit;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using static IxvoTia.OfficeKit.Plugin.SettingsManager;
using IxvoTia.OfficeKit.Business;
using IxvoTia.OfficeKit.DataBase;
using IxvoTia.OfficeKit.Krypton;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Memento;
using IxvoTia.Wo5.GUITools.Controls;
using IxvoTia.OfficeKit.Krypton.Navigator;
using System.Linq;

namespace IxvoTia.Wo5.GUITools {
	public sealed partial class OKMaskSearch : UserControl, ISupportInitialize, IGUIPropertyAccessProvider, IGUIEventAccessProvider, IGUIAccessorProvider, IMementoOwner {

		/// <summary>
		/// Layout spacing in pixels. The values start out at 96 DPI and are rescaled in place by
		/// AdjustConstsToDpi, so after a DPI change they are no longer the literal values written
		/// here.
		/// </summary>
		private const int cLeft = 0;
		private int cVerticalSpaceBetweenPanels = 10;
		private int cHorizontalSpaceBetweenPanels = 15;
		/// <summary>
		/// Filled from the designer height of the Suche panel in the constructor, then rescaled
		/// vertically like the spacings.
		/// </summary>
		private int cSucheHeight;

		/// <summary>
		/// The DPI at which the spacing fields are currently expressed. It is updated after each
		/// rescale, so the next adjustment is relative to the last one and not to 96.
		/// </summary>
		private System.Drawing.SizeF ConstsAtDpi = new System.Drawing.SizeF(96,96);

        /// <summary>
        /// Runs once per type, before the first instance or static member is used.
        /// </summary>
        static OKMaskSearch() {
          RegisterWithAssemblyInfo.Register();
        }

		/// <summary>
		/// Switches AutoScaleMode to Dpi only long enough to read CurrentAutoScaleDimensions, and
		/// always leaves it on Inherit. Returns false when the DPI equals ConstsAtDpi. Otherwise it
		/// scales the spacings by the per-axis ratio and returns true. Example at 144 DPI: ratio
		/// 1.5, so vertical 10 becomes 15 and horizontal 15 becomes 22.5, which Math.Round (round
		/// half to even) turns into 22.
		/// </summary>
		private bool AdjustConstsToDpi() {
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			if( object.Equals(this.ConstsAtDpi,this.CurrentAutoScaleDimensions) ) {
				AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
				return false;
			}
			// Width and height ratios are kept apart, so a non-square DPI scales horizontal and
			// vertical spacings on their own axes.
			var AdjustmentRatio1 = new System.Drawing.SizeF(this.CurrentAutoScaleDimensions.Width / this.ConstsAtDpi.Width,this.CurrentAutoScaleDimensions.Height / this.ConstsAtDpi.Height);
			// Stored before the spacings are scaled. A second call at the same DPI then returns
			// false and does not scale the values twice.
			this.ConstsAtDpi = this.CurrentAutoScaleDimensions;
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;

			// Rounding happens on every rescale, so moving back and forth between DPIs can drift
			// the values by a pixel.
			cVerticalSpaceBetweenPanels = (int) Math.Round((double) (cVerticalSpaceBetweenPanels * AdjustmentRatio1.Height));
			cHorizontalSpaceBetweenPanels = (int) Math.Round((double) (cHorizontalSpaceBetweenPanels * AdjustmentRatio1.Width));
			cSucheHeight = (int) Math.Round((double) (cSucheHeight * AdjustmentRatio1.Height));

			return true;
		}
		/// <summary>
		/// The base scaling runs only when the DPI really changed; at an unchanged DPI the scaling
		/// request is not passed on. The BeginInit/EndInit pair brackets the base call.
		/// </summary>
		protected override void ScaleControl(System.Drawing.SizeF factor,System.Windows.Forms.BoundsSpecified specified) {
			if( AdjustConstsToDpi() ) {
				((ISupportInitialize) this).BeginInit();
				// The finally block runs even if base scaling throws, so the init bracket is
				// always closed.
				try {
					base.ScaleControl(factor, specified);
				} finally {
					// Cleared before EndInit, so no layout counts as pending at the point
					// initialisation ends.
					needsLayout = false;
					((ISupportInitialize) this).EndInit();
				}
			}
		}

		[Category("KIT.Appearance")]
        [Description("Control BackColor.")]
        private Color backColor = Color.Gainsboro;

		private bool ImportUpdateLook;
        private bool manualInput;
        private OKCommand cmdCallEdit;
        private OKCommand cmdCallAsNew;
        private bool _ShowNewDialogOnNewCall;
        private bool _ShowEditDialogOnEditCall;
        /// <summary>
        /// While true, neither EnableEditCalls nor EnableAsNewCalls turns its command on; both only
        /// disable.
        /// </summary>
        private bool InsideSearchResult;
        private bool InsideAdjustLayout;

		[Category("KIT.Appearance"), Description("Orientation of the Layout from the control.")]
        private Orientation orientationMode;

		[Category("KIT.Appearance"),Description("Determine which controls should be shown.")]
        private View viewMode = View.Stammdaten;
        private Search searchMode = Search.All;
        private Mode showMode = Mode.search_editable_with_editbutton;

        /// <summary>
        /// A negative value means no stored person, which sends PersonCalls_ContentsChanged down
        /// the create-as-new path. Zero or more counts as an existing person and sends it down the
        /// edit path.
        /// </summary>
        private int _PersonID;
        private EventHandler _PersonIDChanged;
        private EventHandler _KundennummerChanged;
        private int _PersonPreisGruppe_FixedChoiceID = 1;
        private int _PersonTyp_FixedChoiceID = 1;
        private bool _IsEditedKundennummer = true;
        private int _PersonBewertung_FixedChoiceID;
        private EventHandler _PersonBewertung_FixedChoiceIDChanged;
        private EventHandler _PersonPreisGruppe_FixedChoiceIDChanged;
        private string _Bemerkung;
        private EventHandler _BemerkungChanged;
        private string _SuchNotiz;
        private EventHandler _SuchNotizChanged;
        private string _AnredeInKorrespondenz;
        private EventHandler _AnredeInKorrespondenzChanged;
        private string _UnsereNummerdort;
        private EventHandler _UnsereNummerDortChanged;
        private int _ZahlungsverkehrKontoID;
        private EventHandler _ZahlungsverkehrKontoIDChanged;
        private HandledEventHandler _RequestedKundenNummerCreation;
        private OKMaskSearchSearches _SearchComponent;
        private EventHandler _SearchComponentChanged;
        private EventHandler _UStIdChanged;
        private bool Initialized;
        private bool needsLayout;
        private byte[] SearchPersonConfig;
        private byte[][] SearchPersonDropConfig;
        private IxvoTia.Wo5.GUITools.Controls.OKPersistedGlobalSettings _PersistedSettings;
        private HandledEventHandler _SearchPersonSettingAvailable;
        private IContainer components;
        private OKPanel PanelContainer;
        private System.Windows.Forms.Label UStIdLbl;
        private System.Windows.Forms.Label LandPLZOrtLbl;
        private System.Windows.Forms.Label StrasseLbl;
        private System.Windows.Forms.Label Zusatz2Lbl;
        private System.Windows.Forms.Label Zusatz1Lbl;
        private System.Windows.Forms.Label FirmaLbl;
        private System.Windows.Forms.Label NachnameLbl;
        private System.Windows.Forms.Label VornameLbl;
        private System.Windows.Forms.Label AnredeTitelLbl;
        private System.Windows.Forms.Label KundennummerLbl;
        private OKTextboxLight _InfoAnschrift;
        private System.Windows.Forms.Label KontonummerLbl;
        private System.Windows.Forms.Label BankLbl;
        private System.Windows.Forms.Label BLZLbl;
        private System.Windows.Forms.Label LieferLandPLZOrtLbl;
        private System.Windows.Forms.Label LieferStrasseLbl;
        private System.Windows.Forms.Label LieferZusatz2Lbl;
        private System.Windows.Forms.Label LieferZusatzLbl;
        private System.Windows.Forms.Label LieferFirmaLbl;
        private System.Windows.Forms.Label LieferNachnameLbl;
        private System.Windows.Forms.Label LieferVornameLbl;
        private System.Windows.Forms.Label LieferAnredeTitelLbl;
        public System.Windows.Forms.Label FaxLbl;
        public OKTextboxLight _Fax;
        public System.Windows.Forms.Label EMailLbl;
        public OKTextboxLight _EMail;
        public OKCombobox SucheInFeld;
        public OKButton Edit;
        public OKPanel Stammdaten;
        public OKPanel Info;
        public OKPanel Konto;
        public OKPanel LieferAnschrift;
        public OKPanel Kommunikation;
        public OKPanel Suche;
        public OKButton ClearAll;
        private OKCommand CmdFullSearch;
        private OKCommand CmdFastSearch;
        private OKCommand CmdLookupDataForPrimaryKey;
        private OKDataBaseSearch Lookup_Anrede;
        private OKDataBaseSearchDefinition_Lookup Lookup_Anrede_Definition;
        private OKCommand Cmd_Lookup_Anrede;
        private OKDataBaseSearch.SearchTrigger_Command Lookup_Anrede_SearchTrigger;
        private OKDataBaseSearch.SearchTrigger_Command Lookup_LieferAnrede_SearchTrigger;
        private OKCommand Cmd_Lookup_LieferAnrede;
        private OKDataBaseSearch Lookup_Titel;
        private OKDataBaseSearch Lookup_Land;
        private OKDataBaseSearchDefinition_Lookup Lookup_Titel_Definition;
        private OKDataBaseSearchDefinition_Lookup Lookup_Land_Definition;
        private OKCommand Cmd_Lookup_Titel;
        private OKCommand Cmd_Lookup_LieferTitel;
        private OKCommand Cmd_Lookup_Land;
        private OKCommand Cmd_Lookup_LieferLand;
        private OKDataBaseSearch.SearchTrigger_Command Lookup_Titel_SearchTrigger;
        private OKDataBaseSearch.SearchTrigger_Command Lookup_LieferTitel_SearchTrigger;
        private OKDataBaseSearch.SearchTrigger_Command Lookup_Land_SearchTrigger;
        private OKDataBaseSearch.SearchTrigger_Command Lookup_LieferLand_SearchTrigger;
        public System.Windows.Forms.Label SucheInFeldInfo;
        public OKSearchBox Suchfeld;
        private System.Windows.Forms.Label SucheInfo;
        public System.Windows.Forms.Label InfoInfo;
        private IxvoTia.OfficeKit.Krypton.Toolkit.ButtonSpecAny BtnSpecCreateKundeNr;
        public OKButton AsNew;
        private OKTextbox dummy;
        public OKTextboxLight _Ort;
        public OKTextboxLight _Kontonummer;
        public OKTextboxLight _LieferOrt;
        public OKTextboxLight _UStId;
        public OKTextboxLight _Kundennummer;
        public OKTextboxLight _Nachname;
        public OKAutoCompleteBox _PLZ;
        public OKTextboxLight _Firma;
        public OKTextboxLight _Strasse;
        public OKTextboxLight _Zusatz2;
        public OKTextboxLight _Zusatz1;
        public OKTextboxLight _Vorname;
        public OKTextboxLight _Bank;
        public OKTextboxLight _BLZ;
        public OKTextboxLight _LieferNachname;
        public OKTextboxLight _LieferPLZ;
        public OKTextboxLight _LieferFirma;
        public OKTextboxLight _LieferStrasse;
        public OKTextboxLight _LieferZusatz2;
        public OKTextboxLight _LieferZusatz1;
        public OKTextboxLight _LieferVorname;
        public OKTextboxLight _Beschreibung;
        public OKAutoCompleteBox _LieferLand;
        public OKAutoCompleteBox _LieferTitel;
        public OKAutoCompleteBox _LieferAnrede;
        public OKAutoCompleteBox _Titel;
        public OKAutoCompleteBox _Anrede;
        public OKAutoCompleteBox _Land;
        public System.Windows.Forms.Label BeschreibungLbl;
        public OKTextboxLight _BIC;
        public OKTextboxLight _IBAN;
        public System.Windows.Forms.Label InhaberInfoLbl;
        public OKTextboxLight _Inhaber;
        public System.Windows.Forms.Label InhaberLbl;
        public System.Windows.Forms.Label BICLbl;
        private System.Windows.Forms.ErrorProvider ErrProvider;
        private IxvoTia.OfficeKit.Krypton.Toolkit.ButtonSpecAny BtnSpcIBANInfo;
        private IxvoTia.OfficeKit.Krypton.Toolkit.ButtonSpecAny BtnSpcBICInfo;
        public System.Windows.Forms.Label IBANLbl;
        private OKCommand Cmd_Lookup_PLZ;
        private OKDataBaseSearchDefinition_Lookup Lookup_PLZ_Definition;
        private OKDataBaseSearch.SearchTrigger_Command Lookup_PLZ_searchTrigger;
        private OKDataBaseSearch Lookup_PLZ;
        public System.Windows.Forms.Label MandatsrefNrLbl;
        public OKTextboxLight _MandatsrefNr;

		/// <summary>
		/// InitializeComponent must run first, because every line after it reads or subscribes to
		/// designer-created controls.
		/// </summary>
		public OKMaskSearch() {
			InitializeComponent();
			// Captured while ConstsAtDpi is still 96x96, so a later DPI rescale starts from the
			// designer height.
			cSucheHeight = Suche.Height;

			SizeChanged += OKMaskSearch_SizeChanged;
			UpdateGUIColor();
			SetLableForeColors();
			SetInfoStyles();
            Edit.Click += Edit_Click;
            AsNew.Click += AsNew_Click;
			ClearAll.Click += ClearAll_Click;
            _EMail.TextChanged += _EMail_TextChanged;
            // The IBAN and BIC info buttons start hidden.
            BtnSpcIBANInfo.Visible = false;
            BtnSpcBICInfo.Visible = false;
            Suchfeld.SearchRequest += Suchfeld_SearchRequest;
            Suchfeld.FastSearchRequest += Suchfeld_FastSearchRequest;
            SucheInFeld.SelectionChangeCommitted += SucheInFeld_SelectionChangeCommitted;
            // Each lookup box follows the same pattern. The box raises SearchRequest, and its
            // search trigger reports BeforeSearchCall and SearchResultDataAvailable. Delivery
            // salutation, title and country have triggers of their own, separate from the main
            // address.
            _Anrede.SearchRequest += _Anrede_SearchRequest;
            Lookup_Anrede_SearchTrigger.SearchResultDataAvailable += Lookup_Anrede_SearchTrigger_SearchResultDataAvailable;
            Lookup_Anrede_SearchTrigger.BeforeSearchCall += Lookup_Anrede_SearchTrigger_BeforeSearchCall;
            _LieferAnrede.SearchRequest += _LieferAnrede_SearchRequest;
            Lookup_LieferAnrede_SearchTrigger.SearchResultDataAvailable += Lookup_LieferAnrede_SearchTrigger_SearchResultDataAvailable;
            Lookup_LieferAnrede_SearchTrigger.BeforeSearchCall += Lookup_LieferAnrede_SearchTrigger_BeforeSearchCall;
            _Titel.SearchRequest += _Titel_SearchRequest;
            Lookup_Titel_SearchTrigger.SearchResultDataAvailable += Lookup_Titel_SearchTrigger_SearchResultDataAvailable;
            Lookup_Titel_SearchTrigger.BeforeSearchCall += Lookup_Titel_SearchTrigger_BeforeSearchCall;
            _LieferTitel.SearchRequest += _LieferTitel_SearchRequest;
            Lookup_LieferTitel_SearchTrigger.SearchResultDataAvailable += Lookup_LieferTitel_SearchTrigger_SearchResultDataAvailable;
            Lookup_LieferTitel_SearchTrigger.BeforeSearchCall += Lookup_LieferTitel_SearchTrigger_BeforeSearchCall;
            _Land.SearchRequest += _Land_SearchRequest;
            Lookup_Land_SearchTrigger.SearchResultDataAvailable += Lookup_Land_SearchTrigger_SearchResultDataAvailable;
            Lookup_Land_SearchTrigger.BeforeSearchCall += Lookup_Land_SearchTrigger_BeforeSearchCall;
            _LieferLand.SearchRequest += _LieferLand_SearchRequest;
            Lookup_LieferLand_SearchTrigger.SearchResultDataAvailable += Lookup_LieferLand_SearchTrigger_SearchResultDataAvailable;
            Lookup_LieferLand_SearchTrigger.BeforeSearchCall += Lookup_LieferLand_SearchTrigger_BeforeSearchCall;
            _PLZ.SearchRequest += _PLZ_SearchRequest;
            Lookup_PLZ_searchTrigger.SearchResultDataAvailable += Lookup_PLZ_searchTrigger_SearchResultDataAvailable;
            Lookup_PLZ_searchTrigger.BeforeSearchCall += Lookup_PLZ_searchTrigger_BeforeSearchCall;

            // Only salutation, title and country get a plugin id and a "new entry" caption for
            // their drop-down here; the postal code lookup gets neither.
            Lookup_Anrede.NewPluginID = "KIT.Settings.Person_Anrede";
            Lookup_Titel.NewPluginID = "KIT.Settings.Person_Titel";
            Lookup_Land.NewPluginID = "KIT.Settings.Person_Land";

            Lookup_Anrede.Settings.DropDown_NewButtonText ="Neue Anrede...";
            Lookup_Titel.Settings.DropDown_NewButtonText ="Neuer Titel...";
            Lookup_Land.Settings.DropDown_NewButtonText ="Neues Land...";

			// Input length limits per field, for example customer number 15, IBAN 40, BIC 15,
			// mandate reference 35 characters. These cap typing only; text set in code is not
			// shortened.
			this._Kundennummer.MaxLength = 15;
            this._UStId.MaxLength = 100;
            this._Anrede.MaxLength = 30;
            this._Titel.MaxLength = 30;
            this._Vorname.MaxLength = 50;
            this._Nachname.MaxLength = 100;
            this._Firma.MaxLength = 100;
            this._Zusatz1.MaxLength = 100;
            this._Zusatz2.MaxLength = 100;
            this._Strasse.MaxLength = 100;
            this._Land.MaxLength = 10;
            this._PLZ.MaxLength = 10;
            this._Ort.MaxLength = 50;
            this._LieferAnrede.MaxLength = 30;
            this._LieferTitel.MaxLength = 30;
            this._LieferVorname.MaxLength= 50;
            this._LieferNachname.MaxLength = 100;
            this._LieferFirma.MaxLength= 100;
            this._LieferZusatz1.MaxLength= 100;
            this._LieferZusatz2.MaxLength= 100;
            this._LieferStrasse.MaxLength= 100;
            this._LieferLand.MaxLength = 10;
            this._LieferPLZ.MaxLength = 10;
            this._LieferOrt.MaxLength = 50;
            this._Fax.MaxLength = 30;
            this._EMail.MaxLength = 100;
            this._Beschreibung.MaxLength = 50;
            this._Inhaber.MaxLength = 50;
            this._BLZ.MaxLength = 20;
            this._Bank.MaxLength = 50;
            this._Kontonummer.MaxLength = 20;
            this._IBAN.MaxLength = 40;
            this._BIC.MaxLength = 15;
            this._MandatsrefNr.MaxLength = 35;
        }

        /// <summary>
        /// Setting false disables both commands (Enabled only; Visible is left as it is). Setting
        /// true enables nothing by itself. Commands come on only when a field change runs
        /// SetManualInput, which re-evaluates them.
        /// </summary>
        public bool ManualInput {
            get {
                return manualInput;
            }
            set {
                if( !value ) {
                    if( cmdCallAsNew != null ) {
                        cmdCallAsNew.Enabled = false;
                    }
                    if( cmdCallEdit != null ) {
                        cmdCallEdit.Enabled = false;
                    }
                }
                manualInput = value;
            }
        }
        /// <summary>
        /// Handler for every field-change event hooked in ConnectPersonCalls. It marks the data as
        /// hand-entered, then re-evaluates which command may be offered.
        /// </summary>
        private void SetManualInput(object sender,EventArgs e) {
            manualInput = true;
            PersonCalls_ContentsChanged(null,EventArgs.Empty);
        }

        [Category("KIT.Behavior")]
        [Description("Connects this Command to trigger Edit-Calls to PersonDiskret Plugin")]
        [DefaultValue(null)]
        public OKCommand CmdCallEdit {
            get {
                return cmdCallEdit;
            }
            set {
                if( !object.ReferenceEquals(cmdCallEdit,value) ) {
                    if( cmdCallEdit != null ) {
                        DisconnectEditCalls();
                    }
                    cmdCallEdit = value;
                    if( cmdCallEdit != null ) {
                        ConnectEditCalls();
                    }
                }
            }
        }

        [Category("KIT.Behavior")]
        [Description("Connects this Command to trigger AsNew-Calls to PersonDiskret Plugin")]
        [DefaultValue(null)]
        public OKCommand CmdCallAsNew {
            get {
                return cmdCallAsNew;
            }
            set {
                if( cmdCallAsNew != null ) {
                    DisconnectAsNewCalls();
                }
                cmdCallAsNew = value;
                if( cmdCallAsNew != null ) {
                    ConnectAsNewCalls();
                }
            }
        }

        [Category("KIT.Behavior")]
        [Description("true: AsNew-Calls open GUI. false: Kunde is created with actual Data and Presets without GUI")]
        [DefaultValue(false)]
        public bool ShowNewDialogOnNewCall {
            get {
                return _ShowNewDialogOnNewCall;
            }
            set {
                _ShowNewDialogOnNewCall = value;
            }
        }

        [Category("KIT.Behavior")]
        [Description("true: Edit-Calls open GUI. false: Kunde is edited with actual Data without GUI")]
        [DefaultValue(false)]
        public bool ShowEditDialogOnEditCall {
            get {
                return _ShowEditDialogOnEditCall;
            }
            set {
                _ShowEditDialogOnEditCall = value;
            }
        }

        /// <summary>
        /// Applies only to an existing person (PersonID &gt;= 0) whose data was changed by hand and
        /// is not being filled from a search result. The command is touched only when it is
        /// currently disabled or hidden, and then it is shown or hidden by the Kunden/Bearbeiten
        /// right. Example: PersonID 5, ManualInput true, right granted; Edit becomes enabled and
        /// visible, and AsNew is disabled and hidden.
        /// </summary>
        private void EnableEditCalls(object sender,EventArgs e) {
            if( PersonID >= 0 && !InsideSearchResult && ManualInput ) {
                if( cmdCallEdit != null ) {
                    if( !cmdCallEdit.Enabled || !cmdCallEdit.Visible ) {
                        if( UserAccessRights.HasUserRight(UserAccessRights.StandardScopes.Kunden,UserAccessRights.Right.Bearbeiten) ) {
                            cmdCallEdit.Enabled = true;
                            cmdCallEdit.Visible = true;
                        } else {
                            cmdCallEdit.Enabled = false;
                            cmdCallEdit.Visible = false;
                        }
                    }
                }
                // An existing person can only be edited, so the create-as-new command is hidden as
                // well as disabled.
                DisableAsNewCalls(null,null);
            } else {
                if( cmdCallAsNew != null ) {
                    cmdCallAsNew.Enabled = false;
                }
                if( cmdCallEdit != null ) {
                    cmdCallEdit.Enabled = false;
                }
            }
        }
        /// <summary>
        /// Mirror of EnableEditCalls for an unsaved person (PersonID &lt; 0). It offers AsNew under
        /// the same right, and hides and disables Edit.
        /// </summary>
        private void EnableAsNewCalls(object sender,EventArgs e) {
            if( PersonID < 0 && !InsideSearchResult && ManualInput ) {
                if( cmdCallAsNew != null ) {
                    if( !cmdCallAsNew.Enabled || !cmdCallAsNew.Visible ) {
                        if( UserAccessRights.HasUserRight(UserAccessRights.StandardScopes.Kunden,UserAccessRights.Right.Bearbeiten) ) {
                            cmdCallAsNew.Enabled = true;
                            cmdCallAsNew.Visible = true;
                        } else {
                            cmdCallAsNew.Enabled = false;
                            cmdCallAsNew.Visible = false;
                        }
                    }
                }
                DisableEditCalls(null,null);
            } else {
                if( cmdCallAsNew != null ) {
                    cmdCallAsNew.Enabled = false;
                }
                if( cmdCallEdit != null ) {
                    cmdCallEdit.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Turns the command off and hides it. The arguments are ignored, so callers pass null.
        /// </summary>
        private void DisableAsNewCalls(object sender,object e) {
            if( cmdCallAsNew != null ) {
                cmdCallAsNew.Enabled = false;
                cmdCallAsNew.Visible = false;
            }
        }
        /// <summary>
        /// Same as DisableAsNewCalls, for the edit command.
        /// </summary>
        private void DisableEditCalls(object sender,object e) {
            if( cmdCallEdit != null ) {
                cmdCallEdit.Enabled = false;
                cmdCallEdit.Visible = false;
            }
        }

        /// <summary>
        /// A PersonID change re-evaluates the commands directly, without marking manual input.
        /// Every data-field change goes through SetManualInput, which marks it and then
        /// re-evaluates.
        /// </summary>
        private void ConnectPersonCalls() {
            PersonIDChanged += PersonCalls_ContentsChanged;

            KundennummerChanged += SetManualInput;
            UStIdChanged += SetManualInput;
            AnredeChanged += SetManualInput;
            TitelChanged += SetManualInput;
            VornameChanged += SetManualInput;
            NachnameChanged += SetManualInput;
            FirmaChanged += SetManualInput;
            Zusatz1Changed += SetManualInput;
            Zusatz2Changed += SetManualInput;
            StrasseChanged += SetManualInput;
            PLZChanged += SetManualInput;
            OrtChanged += SetManualInput;
            LandChanged += SetManualInput;
            LieferAnredeChanged += SetManualInput;
            LieferTitelChanged += SetManualInput;
            LieferVornameChanged += SetManualInput;
            LieferNachnameChanged += SetManualInput;
            LieferFirmaChanged += SetManualInput;
            LieferZusatz1Changed += SetManualInput;
            LieferZusatz2Changed += SetManualInput;
            LieferStrasseChanged += SetManualInput;
            LieferPLZChanged += SetManualInput;
            LieferOrtChanged += SetManualInput;
            LieferLandChanged += SetManualInput;
            BeschreibungChanged += SetManualInput;
            InhaberChanged += SetManualInput;
            BLZChanged += SetManualInput;
            BankChanged += SetManualInput;
            KontonummerChanged += SetManualInput;
            IBANChanged +=SetManualInput;
            BICChanged += SetManualInput;
            MandatsrefNrChanged += SetManualInput;
            FaxChanged += SetManualInput;
            EMailChanged += SetManualInput;
        }
        /// <summary>
        /// Must stay the exact mirror of ConnectPersonCalls. A field added to one list and not the
        /// other leaves a subscription behind or misses one.
        /// </summary>
        private void DisconnectPersonCalls() {
            PersonIDChanged -= PersonCalls_ContentsChanged;

            KundennummerChanged -= SetManualInput;
            UStIdChanged -= SetManualInput;
            AnredeChanged -= SetManualInput;
            TitelChanged -= SetManualInput;
            VornameChanged -= SetManualInput;
            NachnameChanged -= SetManualInput;
            FirmaChanged -= SetManualInput;
            Zusatz1Changed -= SetManualInput;
            Zusatz2Changed -= SetManualInput;
            StrasseChanged -= SetManualInput;
            PLZChanged -= SetManualInput;
            OrtChanged -= SetManualInput;
            LandChanged -= SetManualInput;
            LieferAnredeChanged -= SetManualInput;
            LieferTitelChanged -= SetManualInput;
            LieferVornameChanged -= SetManualInput;
            LieferNachnameChanged -= SetManualInput;
            LieferFirmaChanged -= SetManualInput;
            LieferZusatz1Changed -= SetManualInput;
            LieferZusatz2Changed -= SetManualInput;
            LieferStrasseChanged -= SetManualInput;
            LieferPLZChanged -= SetManualInput;
            LieferOrtChanged -= SetManualInput;
            LieferLandChanged -= SetManualInput;
            BeschreibungChanged -= SetManualInput;
            InhaberChanged -= SetManualInput;
            BLZChanged -= SetManualInput;
            BankChanged -= SetManualInput;
            KontonummerChanged -= SetManualInput;
            IBANChanged -= SetManualInput;
            BICChanged -= SetManualInput;
            MandatsrefNrChanged -= SetManualInput;
            FaxChanged -= SetManualInput;
            EMailChanged -= SetManualInput;
        }

        /// <summary>
        /// The field-change hooks are shared by both commands. They are attached here only when no
        /// AsNew command exists, because with both attached each change would run SetManualInput
        /// twice.
        /// </summary>
        private void ConnectEditCalls() {
            this.cmdCallEdit.Execute += this.Edit_Click;
            if( cmdCallAsNew==null ) {
                ConnectPersonCalls();
            }
        }
        /// <summary>
        /// The shared hooks are removed only when no AsNew command remains to need them. Example:
        /// Edit set, then AsNew set, then Edit cleared; the hooks stay for AsNew until AsNew is
        /// cleared as well.
        /// </summary>
        private void DisconnectEditCalls() {
            this.cmdCallEdit.Execute -= this.Edit_Click;
            if( cmdCallAsNew==null ) {
                DisconnectPersonCalls();
            }
        }

        /// <summary>
        /// Same sharing rule as ConnectEditCalls, seen from the AsNew side.
        /// </summary>
        private void ConnectAsNewCalls() {
            this.cmdCallAsNew.Execute += this.AsNew_Click;
            if( cmdCallEdit==null ) {
                ConnectPersonCalls();
            }
        }
        /// <summary>
        /// Removes the shared hooks only if no edit command is still attached.
        /// </summary>
        private void DisconnectAsNewCalls() {
            this.cmdCallAsNew.Execute -= this.AsNew_Click;
            if( cmdCallEdit==null ) {
                DisconnectPersonCalls();
            }
        }

        /// <summary>
        /// Picks the command path from the id alone. Example: -1 offers create-as-new; 0 or 7 offer
        /// edit.
        /// </summary>
        private void PersonCalls_ContentsChanged(object sender,EventArgs e) {
            if( PersonID<0 ) {
                EnableAsNewCalls(sender,e);
            } else {
                EnableEditCalls(sender,e);
            }
        }
        /// <summary>
        /// The wait cursor is reset in finally, even if the plugin call throws. The session gets
        /// the plugin id chosen from SearchMode and the dialog flag, the TPerson type name, the
        /// current id and the field values. The using block disposes it.
        /// </summary>
        private void Edit_Click(object sender,EventArgs e) {
            Cursor.Current = Cursors.WaitCursor;
            try {
                using( PluginCallSession<int> call = PluginCallSession<int>.CreateSession(GetEditPluginCreationID(SearchMode,ShowEditDialogOnEditCall),typeof(TPerson).FullName,PersonID,GetValueDictionary()) ) {
                    // A copy of the id is passed by ref so the plugin can return one. PersonID is
                    // overwritten only on an accepted result; any other result leaves it
                    // untouched.
                    int personID_ref = _PersonID;
                    if( ShowEditDialogOnEditCall ) {
                        // Only OK or Ignore from the dialog count as accepted. A cancelled dialog
                        // changes nothing and leaves the edit command available.
                        var dr1 = call.Call(FindForm(),ref personID_ref);
                        if( dr1 == KitDialogResult.OK || dr1 == KitDialogResult.Ignore ) {
                            PersonID = personID_ref;
                            // The command is hidden after saving. The next field change brings it
                            // back through SetManualInput, because EnableEditCalls acts when the
                            // command is hidden.
                            DisableEditCalls(null,null);
                        }
                    } else {
                        // Saves without a dialog through the plugin's "SaveAndExit" service and
                        // reports the outcome in a message box either way.
                        var servres = call.InvokeService(FindForm(),ref personID_ref,"SaveAndExit");
                        switch( servres ) {
                            case KitServiceResult.OK:
                            case KitServiceResult.Ignore:
                                PersonID = personID_ref;
                                MessageBox.Show(this,"Das Speichern war erfolgreich!","Daten zu Person speichern",MessageBoxButtons.OK,MessageBoxIcon.Information);
                                DisableEditCalls(null,null);
                                break;
                            // Every other service result counts as failure. The id and the edit
                            // command stay as they were, so the user can retry.
                            default:
                                MessageBox.Show(this,"Das Speichern ist fehlgeschlagen!","Daten zu Person speichern",MessageBoxButtons.OK,MessageBoxIcon.Warning);
                                break;
                        }
                    }
                }
            } finally {
                Cursor.Current = Cursors.Default;
            }
        }
    }
}
