using System.Drawing;
using System.Windows.Forms;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.Communication;
using static IxvoTia.OfficeKit.Plugin.SettingsManager;
using static IxvoTia.OfficeKit.UserAccessRights;
using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.GUITools;
using Color = System.Drawing.Color;

namespace IxvoTia.Wo5.Grundeinstellungen;

// Every ConfigId this window can open under is declared by one of the attributes in Settings.cs. Selection
// lists are registered as services only. The setting pages also get a menu entry, with their own
// scope and required rights. The switch in HandleConfigIdPsOnInitialization branches on the same
// names, so a new entry here usually needs a matching case there.
public sealed partial class Settings : Wo5MaskOnlyInputWindow
{
    #region Call-ID, SQL, WorkMode

    // Die vom aufrufenden Programm vorgegeben ID zur Statusmeldung.
    private string _CallID = string.Empty;

    // Der Sql-Befehl zur Ermittlung der Details.
    private string _SQL = string.Empty;

    // Der Arbeitsmodus (neuen hinzufüegen, Datensatz bearbeiten).
    private WorkMode _work_Mode = WorkMode.Edit;

    #endregion

    /// <summary>
    ///     Called when the form is being initialized. (Parameterless constructor, Designermode)
    /// </summary>
    public Settings()
    {
        // Layout is suspended while the designer code builds the controls and the DPI scaling is
        // set. This keeps it to a single layout pass, run by ResumeLayout(false) without forcing
        // an immediate relayout. The scaling base of 96 DPI equals 100 %, so at 144 DPI the
        // controls are scaled by 1.5.
        SuspendLayout();
        InitializeComponent();
        AutoScaleDimensions = new SizeF(96F, 96F);
        AutoScaleMode = AutoScaleMode.Dpi;
        ResumeLayout(false);
        // Delegates
        #region ReinstallableEventhandlers

        ButtonNew.Click += ButtonNew_Click;
        // Handlers are attached only here, once per instance. Attaching them again elsewhere
        // without removing them first would run each click twice.
        ButtonEdit.Click += ButtonEdit_Click;
        ButtonDelete.Click += ButtonDelete_Click;
        ButtonOK.Click += ButtonOK_Click;
        ButtonCancel.Click += ButtonCancel_Click;
        OpAutomaticRefresh.CheckedChanged += OpAutomaticRefresh_CheckedChanged;
        chUseMaxCount.CheckedChanged += chUseMaxCount_CheckedChanged;

        #endregion

        #region Styles

        // The number preview gets the shared info colours, because it only shows a derived value
        // and is not meant as an input.
        NummerPreview.SetInputControlInfoStyle(Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor);

        #endregion
    }

    #region Callid constructors

    /// <summary>
    ///     Called when the form is being initialized (General - no primary key).
    /// </summary>
    /// <param name="PrimaryKeyCallback">Response callback after pressing the OK button.</param>
    public Settings(ICallbackMessages<TypedTableTypedKey<AnyTable, int>> PrimaryKeyCallback) : this() =>
        this.PrimaryKeyCallback = new TypedKeyCallback<AnyTable, int>(PrimaryKeyCallback);

    /// <summary>
    ///     Called when the form is being initialized (Auswahylboxen Artikel_MWSt).
    /// </summary>
    public Settings(TableKey CallingPrimaryKey,
        ICallbackMessages<TypedTableTypedKey<TArtikelMWSt_FixedChoice, int>> PrimaryKeyCallback) : this()
    {
        // Each typed constructor wraps the caller's callback for one lookup table. On OK the
        // selected key is reported back as the matching typed key. CallingPrimaryKey identifies
        // the record that opened this list.
        this.PrimaryKeyCallback = new TypedKeyCallback<TArtikelMWSt_FixedChoice, int>(PrimaryKeyCallback);
        this.CallingPrimaryKey = CallingPrimaryKey;
    }

    /// <summary>
    ///     Called when the form is being initialized (Auswahylboxen Artikel_Einheit).
    /// </summary>
    public Settings(TableKey CallingPrimaryKey,
        ICallbackMessages<TypedTableTypedKey<TArtikelEinheit_FixedChoice, int>> PrimaryKeyCallback) : this()
    {
        this.PrimaryKeyCallback = new TypedKeyCallback<TArtikelEinheit_FixedChoice, int>(PrimaryKeyCallback);
        this.CallingPrimaryKey = CallingPrimaryKey;
    }

    /// <summary>
    ///     Called when the form is being initialized (Auswahylboxen Artikel_Gruppe).
    /// </summary>
    public Settings(TableKey CallingPrimaryKey,
        ICallbackMessages<TypedTableTypedKey<TArtikelGruppe_FixedChoice, int>> PrimaryKeyCallback) : this()
    {
        this.PrimaryKeyCallback = new TypedKeyCallback<TArtikelGruppe_FixedChoice, int>(PrimaryKeyCallback);
        this.CallingPrimaryKey = CallingPrimaryKey;
    }

    /// <summary>
    ///     Called when the form is being initialized (Auswahylboxen Artikel_Lagerort).
    /// </summary>
    public Settings(TableKey CallingPrimaryKey,
        ICallbackMessages<TypedTableTypedKey<TLagerOrt_FixedChoice, int>> PrimaryKeyCallback) : this()
    {
        this.PrimaryKeyCallback = new TypedKeyCallback<TLagerOrt_FixedChoice, int>(PrimaryKeyCallback);
        this.CallingPrimaryKey = CallingPrimaryKey;
    }

    /// <summary>
    ///     Called when the form is being initialized (Auswahylboxen Vorgang_Versandart).
    /// </summary>
    public Settings(TableKey CallingPrimaryKey,
        ICallbackMessages<TypedTableTypedKey<TVorgangVersandArt_FixedChoice, int>> PrimaryKeyCallback) : this()
    {
        this.PrimaryKeyCallback = new TypedKeyCallback<TVorgangVersandArt_FixedChoice, int>(PrimaryKeyCallback);
        this.CallingPrimaryKey = CallingPrimaryKey;
    }

    /// <summary>
    ///     Called when the form is being initialized (Auswahylboxen Vorgang_Bestellart).
    /// </summary>
    public Settings(TableKey CallingPrimaryKey,
        ICallbackMessages<TypedTableTypedKey<TVorgangBestellArt_FixedChoice, int>> PrimaryKeyCallback) : this()
    {
        this.PrimaryKeyCallback = new TypedKeyCallback<TVorgangBestellArt_FixedChoice, int>(PrimaryKeyCallback);
        this.CallingPrimaryKey = CallingPrimaryKey;
    }

    /// <summary>
    ///     Called when the form is being initialized (Auswahylboxen Vorgang_Zahlungsart).
    /// </summary>
    public Settings(TableKey CallingPrimaryKey,
        ICallbackMessages<TypedTableTypedKey<TVorgangZahlungsArt_FixedChoice, int>> PrimaryKeyCallback) : this()
    {
        this.PrimaryKeyCallback = new TypedKeyCallback<TVorgangZahlungsArt_FixedChoice, int>(PrimaryKeyCallback);
        this.CallingPrimaryKey = CallingPrimaryKey;
    }

    /// <summary>
    ///     Called when the form is being initialized (Auswahylboxen Vorgang_Kopftext).
    /// </summary>
    public Settings(TableKey CallingPrimaryKey,
        ICallbackMessages<TypedTableTypedKey<TVorgangKopfText_LookUp, int>> PrimaryKeyCallback) : this()
    {
        this.PrimaryKeyCallback = new TypedKeyCallback<TVorgangKopfText_LookUp, int>(PrimaryKeyCallback);
        this.CallingPrimaryKey = CallingPrimaryKey;
    }

    /// <summary>
    ///     Called when the form is being initialized (Auswahylboxen Vorgang_Fußtext).
    /// </summary>
    public Settings(TableKey CallingPrimaryKey,
        ICallbackMessages<TypedTableTypedKey<TVorgangFussText_LookUp, int>> PrimaryKeyCallback) : this()
    {
        this.PrimaryKeyCallback = new TypedKeyCallback<TVorgangFussText_LookUp, int>(PrimaryKeyCallback);
        this.CallingPrimaryKey = CallingPrimaryKey;
    }

    /// <summary>
    ///     Called when the form is being initialized (Auswahylboxen Vorgang_Zahlungsziel).
    /// </summary>
    public Settings(TableKey CallingPrimaryKey,
        ICallbackMessages<TypedTableTypedKey<TVorgangZahlungsZiel_Choice, int>> PrimaryKeyCallback) : this()
    {
        this.PrimaryKeyCallback = new TypedKeyCallback<TVorgangZahlungsZiel_Choice, int>(PrimaryKeyCallback);
        this.CallingPrimaryKey = CallingPrimaryKey;
    }

    /// <summary>
    ///     Called when the form is being initialized (Auswahylboxen Vorgang_Skonto).
    /// </summary>
    public Settings(TableKey CallingPrimaryKey,
        ICallbackMessages<TypedTableTypedKey<TVorgangSkonto_Choice, int>> PrimaryKeyCallback) : this()
    {
        this.PrimaryKeyCallback = new TypedKeyCallback<TVorgangSkonto_Choice, int>(PrimaryKeyCallback);
        this.CallingPrimaryKey = CallingPrimaryKey;
    }

    /// <summary>
    ///     Called when the form is being initialized (Auswahylboxen Vorgang_ZuschlagAbzug).
    /// </summary>
    public Settings(TableKey CallingPrimaryKey,
        ICallbackMessages<TypedTableTypedKey<TVorgangZuschlagAbzugArt_LookUp, int>> PrimaryKeyCallback) : this()
    {
        this.PrimaryKeyCallback = new TypedKeyCallback<TVorgangZuschlagAbzugArt_LookUp, int>(PrimaryKeyCallback);
        this.CallingPrimaryKey = CallingPrimaryKey;
    }

    /// <summary>
    ///     Called when the form is being initialized (Auswahylboxen Vorgang_EingangKonto).
    /// </summary>
    public Settings(TableKey CallingPrimaryKey,
        ICallbackMessages<TypedTableTypedKey<TVorgangEingangKonto_FixedChoice, int>> PrimaryKeyCallback) : this()
    {
        this.PrimaryKeyCallback = new TypedKeyCallback<TVorgangEingangKonto_FixedChoice, int>(PrimaryKeyCallback);
        this.CallingPrimaryKey = CallingPrimaryKey;
    }

    /// <summary>
    ///     Called when the form is being initialized (Auswahylboxen Vorgang_EingangGegenstand).
    /// </summary>
    public Settings(TableKey CallingPrimaryKey,
        ICallbackMessages<TypedTableTypedKey<TVorgangEingangGegenstand_LookUp, int>> PrimaryKeyCallback) : this()
    {
        this.PrimaryKeyCallback = new TypedKeyCallback<TVorgangEingangGegenstand_LookUp, int>(PrimaryKeyCallback);
        this.CallingPrimaryKey = CallingPrimaryKey;
    }

    /// <summary>
    ///     Called when the form is being initialized (Auswahylboxen KassenBuchVerwendung_LookUp).
    /// </summary>
    public Settings(TableKey CallingPrimaryKey,
        ICallbackMessages<TypedTableTypedKey<TKassenBuchVerwendung_LookUp, int>> PrimaryKeyCallback) : this()
    {
        this.PrimaryKeyCallback = new TypedKeyCallback<TKassenBuchVerwendung_LookUp, int>(PrimaryKeyCallback);
        this.CallingPrimaryKey = CallingPrimaryKey;
    }

    /// <summary>
    ///     Called when the form is being initialized (Auswahylboxen KassenBuchKonto_LookUp).
    /// </summary>
    public Settings(TableKey CallingPrimaryKey,
        ICallbackMessages<TypedTableTypedKey<TKassenBuchKonto_LookUp, int>> PrimaryKeyCallback) : this()
    {
        this.PrimaryKeyCallback = new TypedKeyCallback<TKassenBuchKonto_LookUp, int>(PrimaryKeyCallback);
        this.CallingPrimaryKey = CallingPrimaryKey;
    }

    /// <summary>
    ///     Called when the form is being initialized (Auswahylboxen Person_Gruppe).
    /// </summary>
    public Settings(TableKey CallingPrimaryKey,
        ICallbackMessages<TypedTableTypedKey<TPersonGruppe_FixedChoice, int>> PrimaryKeyCallback) : this()
    {
        this.PrimaryKeyCallback = new TypedKeyCallback<TPersonGruppe_FixedChoice, int>(PrimaryKeyCallback);
        this.CallingPrimaryKey = CallingPrimaryKey;
    }

    /// <summary>
    ///     Called when the form is being initialized (Auswahylboxen Person_Anrede).
    /// </summary>
    public Settings(TableKey CallingPrimaryKey,
        ICallbackMessages<TypedTableTypedKey<TPersonAnrede_LookUp, int>> PrimaryKeyCallback) : this()
    {
        this.PrimaryKeyCallback = new TypedKeyCallback<TPersonAnrede_LookUp, int>(PrimaryKeyCallback);
        this.CallingPrimaryKey = CallingPrimaryKey;
    }

    /// <summary>
    ///     Called when the form is being initialized (Auswahylboxen Person_Titel).
    /// </summary>
    public Settings(TableKey CallingPrimaryKey,
        ICallbackMessages<TypedTableTypedKey<TPersonTitel_LookUp, int>> PrimaryKeyCallback) : this()
    {
        this.PrimaryKeyCallback = new TypedKeyCallback<TPersonTitel_LookUp, int>(PrimaryKeyCallback);
        this.CallingPrimaryKey = CallingPrimaryKey;
    }

    /// <summary>
    ///     Called when the form is being initialized (Auswahylboxen Person_Land).
    /// </summary>
    public Settings(TableKey CallingPrimaryKey,
        ICallbackMessages<TypedTableTypedKey<TPersonLand_LookUp, int>> PrimaryKeyCallback) : this()
    {
        this.PrimaryKeyCallback = new TypedKeyCallback<TPersonLand_LookUp, int>(PrimaryKeyCallback);
        this.CallingPrimaryKey = CallingPrimaryKey;
    }

    /// <summary>
    ///     Setzt die PersonId des aktuellen Programmnutzers in den globalen Einstellungen (wenn größer 0).
    /// </summary>
    public Settings(TypedTableTypedKey<TPerson, int> EigenPersonID,
        ICallbackMessages<TypedTableTypedKey<TPerson, int>> DummyCallback) : this()
    {
        // This overload exists only to store the current user's person ID. No callback or calling
        // key is kept, so nothing is reported back. The dummy callback parameter is never used.
        PrimaryKeyCallback = null;
        CallingPrimaryKey = null;
        // Only a non-null key above 0 is stored. A missing key or a key of 0 leaves the existing
        // global PersonID setting unchanged.
        if (EigenPersonID != null && EigenPersonID.TypedKey > 0)
        {
            // This writes to the persisted global settings, so the value holds beyond this window.
            PersistedGlobalSettings.Settings.Customize(GlobalSetting.PersonID, EigenPersonID.TypedKey);
        }
    }

    #endregion

    // Runs once ConfigId is known and adapts the shared window to the list or setting being
    // opened. The base call comes first, so the column and layout changes below act on the state
    // the base class has prepared.
    protected override void HandleConfigIdPsOnInitialization()
    {
        base.HandleConfigIdPsOnInitialization();

        // Einige Dialoge benötigen die IsStandard-Spalte nicht.
        if (ConfigId != "Vorgang_Waehrung")
        {
            // The IsStandard column is taken out of the grid for every dialog except the currency
            // one. After this, Columns[nameof(IsStandard)] is only safe to use in the
            // "Vorgang_Waehrung" branch. Any other dialog that needs the column must be exempted
            // here as well.
            DGV_Details.Columns.Remove(nameof(IsStandard));
        }

        // The ConfigId strings must match the names given in the MenuListedPluginExt and
        // ServicePlugin attributes on the class. A name that differs by one character falls
        // through to the default branch and gets the compact list layout.
        switch (ConfigId)
        {
            case "Grundeinstellung+Alle":
                // The combined selection-list page shows the menu and keeps no info text. Only its
                // button bar is restyled, with a solid Gainsboro background.
                OkPanelButtonBar.StateNormal.Color1 = Color.Gainsboro;
                OkPanelButtonBar.StateNormal.ColorStyle = PaletteColorStyle.Solid;
                break;
            case "Vorgang_Waehrung":
                // This lookup relies on the removal above having been skipped for this ConfigId.
                // If the removal condition changes, the indexer can return no column, and setting
                // Visible then fails.
                DGV_Details.Columns[nameof(IsStandard)].Visible = true;
                CreateInfoText();
                break;
            case "Vorgang_Vorgangsnummern":
            case "Vorgang_Typ":
            case "Artikel_Preisgruppen":
            case "Person_Kundennummern":
            // "Netzwerk" is handled here although no attribute on this class lists it.
            case "Netzwerk":
            case "Sucheinstellungen":
                CreateInfoText();
                break;
            // alle anderen ...
            default:
                // The default case covers every selection-list dialog, such as "Person_Anrede" or
                // "Artikel_MWSt". It hides the menu strip and sets its reserved height to 0, so
                // the grid uses the freed space.
                GroupBorderStyle = PaletteBorderStyle.HeaderProfessional;
                MenuStripMain.Visible = false;
                MenuStripHeight = 0;
                break;
        }
    }
}
