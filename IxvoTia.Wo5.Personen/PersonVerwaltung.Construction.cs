/*
 * Sets up the person administration form and keeps its column mappings and detail refresh in step
 * with data reloads. The constructor styles the two master grids and the detail grids, wires
 * navigator, split-button, grid and command events, and lays out the detail pages. GetDataSet
 * resolves column names into the Col_ fields once per data set key, guarded by FremdMappingDone
 * and EigenMappingDone. FinishInitDefault attaches the base on-demand detail handler to each
 * master BindingSource. UnbindForReninitialization detaches that handler and clears the matching
 * flag, so the next GetDataSet for that key maps its columns again.
 */
namespace IxvoTia.Wo5.Personen;

using System.Text;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.GUITools;
using IxvoTia.Wo5.GUIBase;
using IxvoTia.OfficeKit.DataBase;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.Krypton.Navigator;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Shared;
using static IxvoTia.OfficeKit.UserAccessRights;
using IxvoTia.OfficeKit.GUIBase;
using IxvoTia.OfficeKit.GUIBase.BaseForms;

//======================================================
public sealed partial class PersonVerwaltung :
    Wo5MasterDetailFiltered
{
    //--------------------------------------------------
    // Variablen:

    // Plugin - Variablen:
    private string _configIdFragment = string.Empty;
    private string _pluginId = string.Empty;

    // Lokale Variablen:
    private string _colID_ColumnName = string.Empty;

    private string sqlSelect = string.Empty;

    /// <summary>
    /// One helper instance is created with the form and lives as long as it.
    /// </summary>
    private ContextMenuCreationHelper CMCHelper =
                new ContextMenuCreationHelper();

    private string StartPageMaster = string.Empty;

    private StringBuilder DocBuilder = new StringBuilder();
    private StringBuilder sBTemp = new StringBuilder();

    /// <summary>
    /// Maps string keys to detail navigator pages; the dictionary starts empty.
    /// </summary>
    private Dictionary<string, KryptonPage> PageKeyToActualDetailPage = new Dictionary<string, KryptonPage>();

    /// <summary>
    /// Lock object created once per form, so each instance has its own lock.
    /// </summary>
    private object SyncLockRefreshDetail = new object();

    private Dictionary<string, string> DetailPageIsFiltered = new Dictionary<string, string>();

    /// <summary>
    /// A separate lock object, independent of SyncLockRefreshDetail.
    /// </summary>
    private object PrintLock = new object();

    public PersonVerwaltung()
    {
        // Layout is suspended while the designer code and DPI scaling are applied, so the form is
        // not laid out again for each step.
        this.SuspendLayout();
        this.InitializeComponent();
        // Together with AutoScaleMode.Dpi, a 96 DPI design baseline makes the form scale by the
        // ratio of the screen DPI to 96, for example 1.5 at 144 DPI.
        this.AutoScaleDimensions = new SizeF(96F, 96F);
        this.AutoScaleMode = AutoScaleMode.Dpi;
        // Passing false resumes layout without forcing an immediate layout pass.
        this.ResumeLayout(false);
        // The ampersand makes the following letter the mnemonic, so Alt+A selects this entry.
        TabPagesMainMenuText = "&Adresstypen";

        AttachContextInfos();
        SetGridLayout(DGVMainPersonenFremd, Wo5MainWindow.GridAppearance.MasterReadOnly);
        SetGridLayout(DGVMainPersonenEigen, Wo5MainWindow.GridAppearance.MasterReadOnly);
        // The own-person master grid allows only one selected row; the external-person grid keeps
        // whatever SetGridLayout sets.
        this.DGVMainPersonenEigen.MultiSelect = false;

        SetGridLayout(DGVDetailArtikel0, Wo5MainWindow.GridAppearance.DetailReadOnly);
        SetGridLayout(DGVDetailArtikel, Wo5MainWindow.GridAppearance.DetailReadOnly);
        SetGridLayout(DGVDetailArtikel1, Wo5MainWindow.GridAppearance.DetailReadOnly);
        SetGridLayout(DGVDetailKundenVonV, Wo5MainWindow.GridAppearance.DetailReadOnly);
        SetGridLayout(DGVDetailVorgaenge, Wo5MainWindow.GridAppearance.DetailReadOnly);
        // Row headers are switched on after SetGridLayout, so this setting is the last one applied
        // to this grid.
        this.DGVDetailVorgaenge.RowHeadersVisible = true;
        SetGridLayout(DGVDetailKorrespondenz, Wo5MainWindow.GridAppearance.DetailReadOnly);
        this.DGVDetailKorrespondenz.RowHeadersVisible = true;
        SetGridLayout(DGVDetailOffenePosten, Wo5MainWindow.GridAppearance.DetailReadOnly);
        SetGridLayout(DGVDetailOffenePostenSimple, Wo5MainWindow.GridAppearance.DetailReadOnly);
        // This grid draws a no-data hint when it is empty; only it and the linked-files grid set
        // this here.
        this.DGVDetailOffenePostenSimple.DrawInfoNoData = true;
        this.DGVDetailOffenePosten.RowHeadersVisible = true;
        SetGridLayout(DGVDetailUmsaetze, Wo5MainWindow.GridAppearance.DetailReadOnly);
        SetGridLayout(DGVDetailVerknuepfteDateien, Wo5MainWindow.GridAppearance.DetailReadOnly);
        this.DGVDetailVerknuepfteDateien.DrawInfoNoData = true;
        this.DGVDetailVerknuepfteDateien.RowHeadersVisible = true;

        // These two columns cannot be sorted by clicking their header.
        this.BewertungPic.SortMode = DataGridViewColumnSortMode.NotSortable;
        this.IsStandard.SortMode = DataGridViewColumnSortMode.NotSortable;

        // Both sum fields get the info colours so they read as computed output rather than
        // editable input.
        GUIHelpers.SetInputControlInfoStyle(SumNettoerloese,
                                            Wo5Colors.InfoBackColor,
                                            Wo5Colors.InfoForeColor);

        GUIHelpers.SetInputControlInfoStyle(SumZahlungsbetraege,
                                            Wo5Colors.InfoBackColor,
                                            Wo5Colors.InfoForeColor);

        this.LblFilterDetailInfo.ForeColor = Wo5Colors.FilterInfoColor;

        // The detail navigator reacts both to a page being selected and to the selected page
        // changing; the content navigator handles Selecting, which fires before the change takes
        // effect.
        OkNavigatorDetail.Selected += OkNavigatorDetail_Selected;
        OkNavigatorDetail.SelectedPageChanged += OkNavigatorDetail_SelectedPageChanged;
        OkNavigatorContent.Selecting += OkNavigatorContent_Selecting;
        OkNavigatorContent.SelectedPageChanged += OkNavigatorContent_SelectedPageChanged;

        // Each split button handles focus and drop-down separately, so opening the menu is handled
        // apart from a plain focus change.
        this.OkButtonNewSplit.GotFocus += OkButtonNewSplit_GotFocus;
        this.OkButtonNewSplit.DropDown += OkButtonNewSplit_DropDown;

        this.OkButtonPrintSplit.GotFocus += OkButtonPrintSplit_GotFocus;
        this.OkButtonPrintSplit.DropDown += OkButtonPrintSplit_DropDown;

        // Setzt die Eventhandler
        this.DGVMainPersonenFremd.CellDoubleClick += DGVMainXXX_CellDoubleClick;
        this.DGVMainPersonenEigen.CellDoubleClick += DGVMainXXX_CellDoubleClick;

        this.DGVMainPersonenFremd.KeyDown += DGVMainXXX_KeyDown;
        this.DGVMainPersonenEigen.KeyDown += DGVMainXXX_KeyDown;

        this.DGVDetailVorgaenge.KeyDown += DGVDetailXXX_KeyDown;
        this.DGVDetailKorrespondenz.KeyDown += DGVDetailXXX_KeyDown;
        // Only the Vorgaenge grid gets a MouseDown handler.
        this.DGVDetailVorgaenge.MouseDown += DGVDetailVorgaenge_MouseDown;

        this.CmdNewDetail.Execute += CmdNewDetail_Execute;
        this.CmdEditDetail.Execute += CmdEditDetail_Execute;
        this.CmdDeleteDetail.Execute += CmdDeleteDetail_Execute;

        this.CmdPrintDetail.Execute += CmdPrintDetail_Execute;

        // Four detail grids share the Korrespondenz double-click handler; the linked-files grid
        // has its own handler.
        this.DGVDetailKorrespondenz.CellDoubleClick += DGVDetailKorrespondenz_CellDoubleClick;
        this.DGVDetailVorgaenge.CellDoubleClick += DGVDetailKorrespondenz_CellDoubleClick;
        this.DGVDetailOffenePosten.CellDoubleClick += DGVDetailKorrespondenz_CellDoubleClick;
        this.DGVDetailKundenVonV.CellDoubleClick += DGVDetailKorrespondenz_CellDoubleClick;
        this.DGVDetailVerknuepfteDateien.CellDoubleClick += DGVDetailVerknuepfteDateien_CellDoubleClick;

        // The navigator background and the lower split panel use the same margin colour, so the
        // detail area looks like one surface.
        this.OkNavigatorDetail.StateNormal.Back.Color1 = Wo5Colors.DetailAreaMarginColor;
        this.OkSplitContainerMasterDetail.Panel2.StateNormal.Color1 = Wo5Colors.DetailAreaMarginColor;

        // SizeChanged is wired before the AdjustLayout calls, so any resize during those calls
        // already reaches the handler.
        this.OkNavigatorDetail.SizeChanged += OkNavigatorDetail_SizeChanged;

        // Each detail page is laid out once here; the Stammdaten page for own persons and the
        // Korrespondenz page have no call in this list.
        this.AdjustLayout_PageDetailStammdatenFremd();
        this.AdjustLayout_PageDetailUmsaetze();
        this.AdjustLayout_PageDetailVorgaenge();
        this.AdjustLayout_PageDetailOffenePosten();
        this.AdjustLayout_PageDetailArtikel0();
        this.AdjustLayout_PageDetailArtikel();
        this.AdjustLayout_PageDetailKundenVonV();
        this.AdjustLayout_PageDetailVerknuepfteDateien();

        // do not use .Yellow here! Yellow is reserved to show allowed inputs of cursor
        this.BtnDetailsInfo.ForeColor = Wo5Colors.DescriptionLableForeColor;
        this.SumZahlungsbetraegeLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
        this.SumNettoerloeseLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
    }

    /// <summary>
    /// Returns the base data set unchanged and, on the first call for a person key, fills the Col_
    /// fields from its table mappings. When the base returns null, nothing is mapped and the flags
    /// stay as they are, so a later call can still map.
    /// </summary>
    protected override DataSet GetDataSet(string DataSetKey)
    {
        var ds = base.GetDataSet(DataSetKey);
        if (ds == null)
        {
        }
        else
        {
            switch (DataSetKey)
            {
                case DataSetKey_PersonenFremd:
                    // The mapping runs only once per key until UnbindForReninitialization resets
                    // the flag; a repeated call returns the data set at once.
                    if (FremdMappingDone)
                    {
                        break;
                    }

                    // The flag is set before any column is looked up.
                    FremdMappingDone = true;
                    // A throwaway TPerson instance supplies the table name used to index the data
                    // set's Tables collection.
                    Table = ds.Tables[new TPerson().Name];

                    // Table and Mapping are shared fields reused for each table in turn. After
                    // this case they refer to the group assignment table, not to the person table.
                    Mapping = DataColumnParser.GetMappingDictionary(Table);

                    // Stammdaten:
                    Col_FAnrede = Mapping["Anrede"];
                    Col_FAnredeInKorrespondenz = Mapping["Anrede in Korrespondenz"];
                    Col_FTitel = Mapping["Titel"];
                    Col_FVorname = Mapping["Vorname"];
                    Col_FNachname = Mapping["Nachname"];
                    Col_FFirma = Mapping["Firma"];
                    Col_FZusatz1 = Mapping["Zusatz1"];
                    Col_FZusatz2 = Mapping["Zusatz2"];
                    Col_FStrasse = Mapping["Strasse"];
                    Col_FPLZ = Mapping["PLZ"];
                    Col_FOrt = Mapping["Ort"];
                    Col_FLand = Mapping["Land"];

                    // LieferAnschrift:
                    Col_LAnrede = Mapping["Liefer Anrede"];
                    Col_LTitel = Mapping["Liefer Titel"];
                    Col_LVorname = Mapping["Liefer Vorname"];
                    Col_LNachname = Mapping["Liefer Nachname"];
                    Col_LFirma = Mapping["Liefer Firma"];
                    Col_LZusatz1 = Mapping["Liefer Zusatz1"];
                    Col_LZusatz2 = Mapping["Liefer Zusatz2"];
                    Col_LStrasse = Mapping["Liefer Strasse"];
                    Col_LPLZ = Mapping["Liefer PLZ"];
                    Col_LOrt = Mapping["Liefer Ort"];
                    Col_LLand = Mapping["Liefer Land"];

                    // Allgemeine Angaben:
                    Col_FTelefon1 = Mapping["Telefon1"];
                    Col_FTelefon2 = Mapping["Telefon2"];
                    Col_FFax = Mapping["Fax"];
                    Col_FMobil = Mapping["Mobil"];
                    Col_FEmail = Mapping["Email"];
                    Col_FWww = Mapping["Webadresse"];
                    Col_FUStIdNr = Mapping["USTIdNr"];
                    Col_FNummer = Mapping["Kundennummer"];
                    Col_FNummerBeiPerson = Mapping["Nummer bei Person"];
                    Col_FBemerkung = Mapping["Bemerkung"];
                    Col_FSuchnotiz = Mapping["Suchnotiz"];

                    // The rating column goes to Col_PersonBewertung_FixedChoiceID instead of a
                    // Col_F name.
                    Col_PersonBewertung_FixedChoiceID = Mapping["Bewertung"];

                    // Zahlungsverkehrkonto:
                    Table = ds.Tables[new TZahlungsverkehrKonto().Name];
                    Mapping = DataColumnParser.GetMappingDictionary(Table);
                    Col_FKBank = Mapping["Bank"];
                    Col_FKInhaber = Mapping["Inhaber"];
                    Col_FKBLZ = Mapping["BLZ"];
                    Col_FKKonto = Mapping["Konto"];
                    Col_FKBezeichnung = Mapping["Bezeichnung"];
                    Col_FKIBAN = Mapping["IBAN"];
                    Col_FKBIC = Mapping["BIC"];
                    Col_FMandatsrefNr = Mapping["MandatsrefNr"];

                    // The group assignment table supplies the group label and its Visible column.
                    Table = ds.Tables[new TPersonGruppenZuordnung().Name];
                    Mapping = DataColumnParser.GetMappingDictionary(Table);
                    Col_FGBezeichnung = Mapping["Bezeichnung"];
                    Col_FGVisible = Mapping["Visible"];

                    break;

                case DataSetKey_PersonenEigen:
                    if (EigenMappingDone)
                    {
                        break;
                    }

                    EigenMappingDone = true;
                    // For own persons, only address, VAT number, footer, signature, short sender
                    // address and logo columns are mapped; Anrede, phone and search fields are
                    // not. No group table is read, so Table and Mapping end on the account table.
                    Table = ds.Tables[new TPerson().Name];
                    Mapping = DataColumnParser.GetMappingDictionary(Table);
                    Col_ETitel = Mapping["Titel"];
                    Col_EVorname = Mapping["Vorname"];
                    Col_ENachname = Mapping["Nachname"];
                    Col_EFirma = Mapping["Firma"];
                    Col_EZusatz1 = Mapping["Zusatz1"];
                    Col_EZusatz2 = Mapping["Zusatz2"];
                    Col_EStrasse = Mapping["Strasse"];
                    Col_EPLZ = Mapping["PLZ"];
                    Col_EOrt = Mapping["Ort"];
                    Col_ELand = Mapping["Land"];

                    Col_EUStIdNr = Mapping["USTIdNr"];

                    Col_EFusszeilenText1 = Mapping["Fusszeilentext1"];
                    Col_EFusszeilenText2 = Mapping["Fusszeilentext2"];
                    Col_EFusszeilenText3 = Mapping["Fusszeilentext3"];
                    Col_EFusszeilenText4 = Mapping["Fusszeilentext4"];
                    Col_ESignatur = Mapping["Signatur"];
                    Col_EAnschriftAbsenderKurz = Mapping["Anschrift Absender kurz"];
                    Col_ELogo = Mapping["Logo"];

                    // Zahlungsverkehrkonto:
                    Table = ds.Tables[new TZahlungsverkehrKonto().Name];
                    Mapping = DataColumnParser.GetMappingDictionary(Table);
                    Col_EKBank = Mapping["Bank"];
                    Col_EKInhaber = Mapping["Inhaber"];
                    Col_EKBLZ = Mapping["BLZ"];
                    Col_EKKonto = Mapping["Konto"];
                    Col_EKBezeichnung = Mapping["Bezeichnung"];
                    Col_EKIBAN = Mapping["IBAN"];
                    Col_EKBIC = Mapping["BIC"];
                    break;
            }
        }

        return ds;
    }

    protected override void OnContextInformation(object sender, OKInfoEventArgs e)
    {
        base.OnContextInformation(sender, e);
    }

    /// <summary>
    /// Lets the base finish initialisation first and returns its result unchanged.
    /// </summary>
    protected override bool FinishInitDefault(string DataSetKey, bool IsDataSetOnDemand)
    {
        var ret = base.FinishInitDefault(DataSetKey, IsDataSetOnDemand);
        switch (DataSetKey)
        {
            case DataSetKey_PersonenFremd:
                // With no data source yet, nothing is subscribed; a later call attaches the
                // handler once the grid is bound.
                if (DGVMainPersonenFremd.DataSource == null)
                {
                    break;
                }

                ((BindingSource)DGVMainPersonenFremd.DataSource).CurrentItemChanged -= base.UpdateOnDemandDetailDataHandler;
                ((BindingSource)DGVMainPersonenFremd.DataSource).CurrentItemChanged += base.UpdateOnDemandDetailDataHandler;
                break;

            case DataSetKey_PersonenEigen:
                // Same steps as for external persons, written as a guarded block instead of an
                // early break.
                if (DGVMainPersonenEigen.DataSource != null)
                {
                    ((BindingSource)DGVMainPersonenEigen.DataSource).CurrentItemChanged -= base.UpdateOnDemandDetailDataHandler;
                    ((BindingSource)DGVMainPersonenEigen.DataSource).CurrentItemChanged += base.UpdateOnDemandDetailDataHandler;
                }

                break;
        }

        return ret;
    }

    /// <summary>
    /// Undoes what FinishInitDefault and GetDataSet set up for one key before the base unbinds it.
    /// </summary>
    protected override bool UnbindForReninitialization(string DataSetKey)
    {
        switch (DataSetKey)
        {
            case DataSetKey_PersonenFremd:
                // The handler is detached only when a data source is still bound. The mapping flag
                // below is reset in either case.
                if (DGVMainPersonenFremd.DataSource != null)
                {
                    ((BindingSource)DGVMainPersonenFremd.DataSource).CurrentItemChanged -= base.UpdateOnDemandDetailDataHandler;
                }

                // Clearing the flag makes the next GetDataSet for this key map the columns again
                // against the reloaded tables.
                this.FremdMappingDone = false;
                break;

            case DataSetKey_PersonenEigen:
                if (DGVMainPersonenEigen.DataSource != null)
                {
                    ((BindingSource)DGVMainPersonenEigen.DataSource).CurrentItemChanged -= base.UpdateOnDemandDetailDataHandler;
                }

                this.EigenMappingDone = false;
                break;

            // Other keys have nothing to undo here and go straight to the base.
            default:
                break;
        }

        return base.UnbindForReninitialization(DataSetKey);
    }
}
