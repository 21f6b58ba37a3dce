/*
 * Exposes the search mask's display settings and person fields as designer-visible properties,
 * each with a matching change event. Display settings store their value and, only when it really
 * changes, rerun the colour update or the layout. Person data comes in two kinds. Some values sit
 * in private fields, and their setters raise a Changed event only on a real change. Others live in
 * the Text of inner input controls, and their Changed events forward to those controls'
 * TextChanged. Clear pushes reset values through these same setters, so each reset triggers the
 * same side effects as a normal assignment.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using IxvoTia.OfficeKit;
using IxvoTia.OfficeKit.Business;
using IxvoTia.OfficeKit.Memento;
using IxvoTia.Wo5.Constants;

namespace IxvoTia.Wo5.GUITools
{
    public sealed partial class OKMaskSearch : UserControl, ISupportInitialize, IGUIPropertyAccessProvider, IGUIEventAccessProvider, IGUIAccessorProvider, IMementoOwner
    {
        #region "GUI Settings"  

        /// <summary>
        /// Hides the inherited BackColor with new, so this setter and its UpdateGUIColor call run
        /// only when the property is reached through an OKMaskSearch-typed reference. A Control or
        /// UserControl reference goes to the base property instead. This setter writes only
        /// backColor and does not itself touch base.BackColor.
        /// </summary>
        public new Color BackColor
        {
            get { return backColor; }
            set
            {
                // Assigning the current colour again does nothing, so UpdateGUIColor runs only on
                // a real change.
                if (value != backColor)
                {
                    backColor = value;
                    UpdateGUIColor();
                }
            }
        }

        public Orientation OrientationMode
        {
            get { return orientationMode; }
            set
            {
                // A changed orientation reruns AdjustLayout, and setting the same value again
                // skips it.
                if (value != orientationMode)
                {
                    orientationMode = value;
                    AdjustLayout();
                }
            }
        }

        public View ViewMode
        {
            get { return viewMode; }
            set
            {
                // Same guard as OrientationMode: AdjustLayout runs only when the view actually
                // changes.
                if (value != viewMode)
                {
                    viewMode = value;
                    AdjustLayout();
                }
            }
        }

        [Description("Sets the SearchMode.")]
        [Category("KIT.Behavior")]
        public Search SearchMode
        {
            get { return searchMode; }
            set
            {
                if (value != searchMode)
                {

                    // The field is stored first because SetSearchComponent is passed searchMode
                    // and must get the new value. The component for the new mode is set before
                    // AdjustLayout, so the layout pass runs after the swap rather than with the
                    // previous mode's component.
                    searchMode = value;
                    SetSearchComponent(searchMode);
                    AdjustLayout();
                }
            }
        }

        [Description("Sets the ShowMode.")]
        [Category("KIT.Behavior")]
        public Mode ShowMode
        {
            get { return showMode; }
            set
            {
                // ShowMode only triggers a relayout; unlike SearchMode it does not call
                // SetSearchComponent.
                if (value != showMode)
                {
                    showMode = value;
                    AdjustLayout();
                }
            }
        }

        /// <summary>
        /// Applies the info background and foreground colours from Wo5Colors to _InfoAnschrift
        /// through GUIHelpers; no other control is styled here.
        /// </summary>
        private void SetInfoStyles()
        {
            GUIHelpers.SetInputControlInfoStyle(_InfoAnschrift, Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor);
        }

        #endregion "GUI Settings"

        #region "Properties"

        /// <summary>
        /// Resets every value through its public setter, so the usual side effects fire. If
        /// PersonID was 42, it becomes -1, SetInfoAnschrift runs, PersonIDChanged is raised and
        /// manualInput drops to false. If PersonID was already -1, none of that happens.
        /// Control-backed fields such as Kundennummer are emptied through their inner control's
        /// Text.
        /// </summary>
        public void Clear()
        {
            // -1 is the value Clear uses for no person. Because the setter compares with the old
            // value, calling Clear twice in a row raises PersonIDChanged at most once.
            PersonID = -1;
            ZahlungsverkehrKontoID = -1;
            // The three fixed-choice IDs reset to 1, 0 and 1, not to -1. Each setter raises its
            // Changed event only if the old value differed.
            PersonPreisGruppe_FixedChoiceID = 1;
            PersonBewertung_FixedChoiceID = 0;
            PersonTyp_FixedChoiceID = 1;
            SuchNotiz = String.Empty;
            Bemerkung = String.Empty;
            Kundennummer = String.Empty;
            UStId = String.Empty;
            Anrede = String.Empty;
            Titel = String.Empty;
            Vorname = String.Empty;
            // Nachname, Firma, Zusatz1 and Zusatz2 call SetInfoAnschrift unconditionally in their
            // setters, so it runs once more for each of these four, whether or not their text
            // changed.
            Nachname = String.Empty;
            Firma = String.Empty;
            Zusatz1 = String.Empty;
            Zusatz2 = String.Empty;
            Strasse = String.Empty;
            Land = String.Empty;
            PLZ = String.Empty;
            Ort = String.Empty;
            AnredeInKorrespondenz = String.Empty;
            UnsereNummerdort = String.Empty;
            LieferAnrede = String.Empty;
            LieferTitel = String.Empty;
            LieferVorname = String.Empty;
            LieferNachname = String.Empty;
            LieferFirma = String.Empty;
            LieferZusatz1 = String.Empty;
            LieferZusatz2 = String.Empty;
            LieferStrasse = String.Empty;
            LieferLand = String.Empty;
            LieferPLZ = String.Empty;
            LieferOrt = String.Empty;
            Beschreibung = String.Empty;
            Inhaber = String.Empty;
            BLZ = String.Empty;
            Kontonummer = String.Empty;
            Bank = String.Empty;
            IBAN = String.Empty;
            BIC = String.Empty;
            MandatsrefNr = String.Empty;
            Fax = String.Empty;
            EMail = String.Empty;
            // InfoAnschrift is assigned last, after every setter above that calls SetInfoAnschrift
            // has already run.
            InfoAnschrift = String.Empty;
        }

        #region "Person"
        [Category("KIT.Property")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public Int32 PersonID
        {
            get
            {
                return _PersonID;
            }
            set
            {
                // Assigning the ID it already holds triggers neither the info refresh nor
                // PersonIDChanged, and manualInput is left as it was.
                if (value != _PersonID)
                {
                    _PersonID = value;
                    // SetInfoAnschrift runs before the event is raised, so PersonIDChanged
                    // subscribers see the state after the info refresh.
                    SetInfoAnschrift();
                    OnPersonIDChanged();
                }
            }
        }

        [Category("KIT.Event")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public event EventHandler PersonIDChanged;
        /// <summary>
        /// Subscribers are invoked first and manualInput is cleared afterwards. A handler that
        /// reads manualInput therefore still sees the value from before the ID change.
        /// </summary>
        private void OnPersonIDChanged()
        {
            // The null check skips the call when nobody has subscribed; every On...Changed method
            // below uses the same pattern.
            if (PersonIDChanged != null)
            {
                PersonIDChanged(this, EventArgs.Empty);
            }
            manualInput = false;
        }

        [DefaultValue(1)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Browsable(true)]
        [Category("KIT.Property")]
        public Int32 PersonPreisGruppe_FixedChoiceID
        {
            get
            {
                return _PersonPreisGruppe_FixedChoiceID;
            }
            set
            {
                // The field is stored before the event fires, so a handler reading
                // PersonPreisGruppe_FixedChoiceID gets the new number. Clear also resets it to 1,
                // matching the designer default.
                if (value != _PersonPreisGruppe_FixedChoiceID)
                {
                    _PersonPreisGruppe_FixedChoiceID = value;
                    OnPersonPreisGruppe_FixedChoiceIDChanged();
                }
            }
        }

        [Category("KIT.Event")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public event EventHandler PersonPreisGruppe_FixedChoiceIDChanged;
        private void OnPersonPreisGruppe_FixedChoiceIDChanged()
        {
            if (PersonPreisGruppe_FixedChoiceIDChanged != null)
            {
                PersonPreisGruppe_FixedChoiceIDChanged(this, EventArgs.Empty);
            }
        }

        [DefaultValue(1)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Browsable(true)]
        [Category("KIT.Property")]
        public Int32 PersonBewertung_FixedChoiceID
        {
            get
            {
                return _PersonBewertung_FixedChoiceID;
            }
            set
            {
                // Same change-guarded pattern as the price group: assigning the current value
                // raises no event.
                if (value != _PersonBewertung_FixedChoiceID)
                {
                    _PersonBewertung_FixedChoiceID = value;
                    OnPersonBewertung_FixedChoiceIDChanged();
                }
            }
        }

        [DefaultValue(0)]
        [Category("KIT.Event")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public event EventHandler PersonBewertung_FixedChoiceIDChanged;
        private void OnPersonBewertung_FixedChoiceIDChanged()
        {
            if (PersonBewertung_FixedChoiceIDChanged != null)
            {
                PersonBewertung_FixedChoiceIDChanged(this, EventArgs.Empty);
            }
        }

        [DefaultValue(1)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Browsable(true)]
        [Category("KIT.Property")]
        public Int32 PersonTyp_FixedChoiceID
        {
            get
            {
                return _PersonTyp_FixedChoiceID;
            }
            set
            {
                // Same guard again; an unchanged type ID raises nothing.
                if (value != _PersonTyp_FixedChoiceID)
                {
                    _PersonTyp_FixedChoiceID = value;
                    OnPersonTyp_FixedChoiceIDChanged();
                }
            }
        }

        [Category("KIT.Event")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public event EventHandler PersonTyp_FixedChoiceIDChanged;
        private void OnPersonTyp_FixedChoiceIDChanged()
        {
            if (PersonTyp_FixedChoiceIDChanged != null)
            {
                PersonTyp_FixedChoiceIDChanged(this, EventArgs.Empty);
            }
        }

        [Category("KIT.Property")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [ValueExportAttribute]
        public String Bemerkung
        {
            get
            {
                return _Bemerkung;
            }
            set
            {
                // String != compares by value, so assigning an equal string raises nothing. Null
                // and an empty string count as different, so switching between them does raise
                // BemerkungChanged.
                if (value != _Bemerkung)
                {
                    _Bemerkung = value;
                    OnBemerkungChanged();
                }
            }
        }
        
        [Category("KIT.Event")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public event EventHandler BemerkungChanged;
        private void OnBemerkungChanged()
        {
            if (BemerkungChanged != null)
            {
                BemerkungChanged(this, EventArgs.Empty);
            }
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        [Browsable(true)]
        [Category("KIT.Property")]
        [ValueExportAttribute]
        public String SuchNotiz
        {
            get
            {
                return _SuchNotiz;
            }
            set
            {
                // Kept in a private field like Bemerkung rather than in an input control, so its
                // value and event do not depend on any text box.
                if (value != _SuchNotiz)
                {
                    _SuchNotiz = value;
                    OnSuchNotizChanged();
                }
            }
        }
        
        [Category("KIT.Event")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public event EventHandler SuchNotizChanged;
        private void OnSuchNotizChanged()
        {
            if (SuchNotizChanged != null)
            {
                SuchNotizChanged(this, EventArgs.Empty);
            }
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        [Browsable(true)]
        [Category("KIT.Property")]
        [ValueExportAttribute]
        public String AnredeInKorrespondenz
        {
            get
            {
                return _AnredeInKorrespondenz;
            }
            set
            {
                // Field-backed with the same value comparison, so null and an empty string again
                // count as different values.
                if (value != _AnredeInKorrespondenz)
                {
                    _AnredeInKorrespondenz = value;
                    OnAnredeInKorrespondenzChanged();
                }
            }
        }

        [Category("KIT.Event")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public event EventHandler AnredeInKorrespondenzChanged;
        private void OnAnredeInKorrespondenzChanged()
        {
            if (AnredeInKorrespondenzChanged != null)
            {
                AnredeInKorrespondenzChanged(this, EventArgs.Empty);
            }
        }

        [DefaultValue("")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Category("KIT.Property")]
        [ValueExportAttribute]
        public String Kundennummer
        {
            // Unlike the field-backed properties above, the value lives in _Kundennummer.Text. No
            // private copy exists and this code adds no equality check, so the getter returns
            // whatever the control holds.
            get
            {
                return _Kundennummer.Text;
            }
            set
            {
                _Kundennummer.Text = value;
            }
        }

        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Category("KIT.Event")]
        public event EventHandler KundennummerChanged
        {
            // Custom add and remove accessors forward subscriptions straight to the inner
            // control's TextChanged. Handlers run on that control's event and receive its sender
            // and arguments, not this OKMaskSearch.
            add
            {
                _Kundennummer.TextChanged += value;
            }
            remove
            {
                _Kundennummer.TextChanged -= value;
            }
        }

        private void _Kundennummer_TextChanged(object sender, EventArgs e)
        {
            // The flag is set on every call. The handler cannot tell typed input from text
            // assigned through the Kundennummer setter or Clear, so both mark the number as
            // edited.
            _IsEditedKundennummer = true;
        }

        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Category("KIT.Property")]
        [ValueExportAttribute]
        public String UnsereNummerdort
        {
            get
            {
                return _UnsereNummerdort;
            }
            set
            {
                // Field-backed even though it sits among control-backed properties, so it has its
                // own equality guard and event instead of forwarding to an input control.
                if (value != _UnsereNummerdort)
                {
                    _UnsereNummerdort = value;
                    OnUnsereNummerdortChanged();
                }
            }
        }

        [Category("KIT.Event")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public event EventHandler UnsereNummerdortChanged;
        private void OnUnsereNummerdortChanged()
        {
            if (UnsereNummerdortChanged != null)
            {
                UnsereNummerdortChanged(this, EventArgs.Empty);
            }
        }

        [DefaultValue("")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Category("KIT.Property")]
        [ValueExportAttribute]
        public String UStId
        {
            get
            {
                // Same pattern as Kundennummer: both the value and its change notification belong
                // to _UStId.
                return _UStId.Text;
            }
            set
            {
                _UStId.Text = value;
            }
        }

        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Category("KIT.Event")]
        public event EventHandler UStIdChanged
        {
            // Subscribing here attaches the handler to _UStId.TextChanged, so removal must also go
            // through UStIdChanged or the control itself.
            add
            {
                _UStId.TextChanged += value;
            }
            remove
            {
                _UStId.TextChanged -= value;
            }
        }

        [DefaultValue("")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Category("KIT.Property")]
        [ValueExportAttribute]
        public String Anrede
        {
            get
            {
                // Control-backed like the fields that follow; the salutation is read from and
                // written to _Anrede.Text with nothing cached here.
                return _Anrede.Text;
            }
            set
            {
                _Anrede.Text = value;
            }
        }

        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Category("KIT.Event")]
        public event EventHandler AnredeChanged
        {
            add
            {
                _Anrede.TextChanged += value;
            }
            remove
            {
                _Anrede.TextChanged -= value;
            }
        }

        [DefaultValue("")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Category("KIT.Property")]
        [ValueExportAttribute]
        public String Titel
        {
            get
            {
                // Same forwarding pattern: TitelChanged subscribers hang on _Titel.TextChanged.
                return _Titel.Text;
            }
            set
            {
                _Titel.Text = value;
            }
        }

        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Category("KIT.Event")]
        public event EventHandler TitelChanged
        {
            add
            {
                _Titel.TextChanged += value;
            }
            remove
            {
                _Titel.TextChanged -= value;
            }
        }

        [DefaultValue("")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Category("KIT.Property")]
        [ValueExportAttribute]
        public String Vorname
        {
            get
            {
                return _Vorname.Text;
            }
            set
            {
                // Writing Vorname only sets the control text; unlike Nachname, it does not refresh
                // the info address.
                _Vorname.Text = value;
            }
        }

        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Category("KIT.Event")]
        public event EventHandler VornameChanged
        {
            add
            {
                _Vorname.TextChanged += value;
            }
            remove
            {
                _Vorname.TextChanged -= value;
            }
        }

        [DefaultValue("")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Category("KIT.Property")]
        [ValueExportAttribute]
        public String Nachname
        {
            get
            {
                return _Nachname.Text;
            }
            set
            {
                // After the text is written, the info address is refreshed. Only assignments
                // through this property refresh it; text typed straight into _Nachname changes
                // Text without passing through this setter.
                _Nachname.Text = value;
                SetInfoAnschrift();
            }
        }

        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Category("KIT.Event")]
        public event EventHandler NachnameChanged
        {
            // NachnameChanged fires for typed and assigned text alike, but only the assigned path
            // also calls SetInfoAnschrift.
            add
            {
                _Nachname.TextChanged += value;
            }
            remove
            {
                _Nachname.TextChanged -= value;
            }
        }

        [DefaultValue("")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Category("KIT.Property")]
        [ValueExportAttribute]
        public String Firma
        {
            get
            {
                return _Firma.Text;
            }
            set
            {
                _Firma.Text = value;
                // As with Nachname, the refresh runs after the new company text is in place, and
                // it runs even when the same text is assigned again.
                SetInfoAnschrift();
            }
        }

        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Category("KIT.Event")]
        public event EventHandler FirmaChanged
        {
            add
            {
                _Firma.TextChanged += value;
            }
            remove
            {
                _Firma.TextChanged -= value;
            }
        }

        [DefaultValue("")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Category("KIT.Property")]
        [ValueExportAttribute]
        public String Zusatz1
        {
            get
            {
                return _Zusatz1.Text;
            }
            set
            {
                // Zusatz1 also refreshes the info address on every assignment.
                _Zusatz1.Text = value;
                SetInfoAnschrift();
            }
        }

        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Category("KIT.Event")]
        public event EventHandler Zusatz1Changed
        {
            add
            {
                _Zusatz1.TextChanged += value;
            }
            remove
            {
                _Zusatz1.TextChanged -= value;
            }
        }

        [DefaultValue("")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Category("KIT.Property")]
        [ValueExportAttribute]
        public String Zusatz2
        {
            get
            {
                return _Zusatz2.Text;
            }
            set
            {
                // Zusatz2 behaves like Zusatz1: the text is written, then SetInfoAnschrift runs
                // unconditionally.
                _Zusatz2.Text = value;
                SetInfoAnschrift();
            }
        }

        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Category("KIT.Event")]
        public event EventHandler Zusatz2Changed
        {
            add
            {
                _Zusatz2.TextChanged += value;
            }
            remove
            {
                _Zusatz2.TextChanged -= value;
            }
        }

        [DefaultValue("")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Category("KIT.Property")]
        [ValueExportAttribute]
        public String Strasse
        {
            get
            {
                return _Strasse.Text;
            }
            set
            {
                // Unlike Nachname, Firma and the two Zusatz lines, the address fields from Strasse
                // through Ort do not call SetInfoAnschrift in their setters.
                _Strasse.Text = value;
            }
        }

        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Category("KIT.Event")]
        public event EventHandler StrasseChanged
        {
            add
            {
                _Strasse.TextChanged += value;
            }
            remove
            {
                _Strasse.TextChanged -= value;
            }
        }

        [DefaultValue("")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Category("KIT.Property")]
        [ValueExportAttribute]
        public String Land
        {
            get
            {
                return _Land.Text;
            }
            set
            {
                // Land is plain text in _Land; this property does not check or map the value.
                _Land.Text = value;
            }
        }

        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Category("KIT.Event")]
        public event EventHandler LandChanged
        {
            add
            {
                _Land.TextChanged += value;
            }
            remove
            {
                _Land.TextChanged -= value;
            }
        }

        [DefaultValue("")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Category("KIT.Property")]
        [ValueExportAttribute]
        public String PLZ
        {
            get
            {
                return _PLZ.Text;
            }
            set
            {
                // PLZ is stored as text, so this property keeps leading zeros and any format the
                // control accepts unchanged.
                _PLZ.Text = value;
            }
        }

        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Category("KIT.Event")]
        public event EventHandler PLZChanged
        {
            add
            {
                _PLZ.TextChanged += value;
            }
            remove
            {
                _PLZ.TextChanged -= value;
            }
        }

        [DefaultValue("")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Category("KIT.Property")]
        [ValueExportAttribute]
        public String Ort
        {
            get
            {
                return _Ort.Text;
            }
            set
            {
                // Ort forwards both value and event to _Ort, like the other address fields.
                _Ort.Text = value;
            }
        }

        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Category("KIT.Event")]
        public event EventHandler OrtChanged
        {
            add
            {
                _Ort.TextChanged += value;
            }
            remove
            {
                _Ort.TextChanged -= value;
            }
        }

        [DefaultValue("")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Category("KIT.Property")]
        [ValueExportAttribute]
        public String LieferAnrede
        {
            get
            {
                return _LieferAnrede.Text;
            }
            set
            {
                // The delivery fields follow the same control-backed pattern as the main address,
                // each with its own Liefer-prefixed control. None of these setters refreshes the
                // info address.
                _LieferAnrede.Text = value;
            }
        }

        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Category("KIT.Event")]
        public event EventHandler LieferAnredeChanged
        {
            add
            {
                _LieferAnrede.TextChanged += value;
            }
            remove
            {
                _LieferAnrede.TextChanged -= value;
            }
        }

        [DefaultValue("")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Category("KIT.Property")]
        [ValueExportAttribute]
        public String LieferTitel
        {
            get
            {
                return _LieferTitel.Text;
            }
            set
            {
                // Last field in this person region; like LieferAnrede, its subscribers attach
                // directly to _LieferTitel.TextChanged.
                _LieferTitel.Text = value;
            }
        }
        #endregion "Person"
        #endregion "Properties"
    }
}
