/*
 * Sets up the all-persons search form with five fast-search definitions, combined search columns,
 * a header text and entries for the "new" button. The parameterless constructor then calls
 * TryNameFirmaOptimizing on four fast searches and on the full search. For each fast search where
 * that returns true, the display name is relabelled to the combined name/company form.
 */
using System.ComponentModel;

namespace IxvoTia.Wo5.GUITools
{
    /// <summary>
    /// Maskensuche-Suchformular für Personen...
    /// </summary>
    public sealed partial class OKMaskSearch_AllSearch : OKMaskSearchSearches
    {
        /// <summary>
        /// <see cref="OKSearchDataSetDefinition"/> für schnelle Suchen...
        /// </summary>
        private OKSearchDataSetDefinition FastSearch_NachnamePLZ
                , FastSearch_PLZNachname, FastSearch_Kundennummer, FastSearch_FirmaPLZ, FastSearch_PLZFirma;

        /// <summary>
        /// <see cref="OKMaskSearchForm"/> für alle Suchen. Gefiltert wird anhand des
        /// DatenVerfügbarkeitsStatus der Personen.
        /// </summary>
        public OKMaskSearch_AllSearch() : base(OKMaskSearch.Search.All)
        {


            // The fast-search fields are created inside InitializeComponent, so the calls below
            // need it to run first.
            InitializeComponent();
            if (TryNameFirmaOptimizing(FastSearch_NachnamePLZ.SearchSession))
            {
                FastSearch_NachnamePLZ.DisplayName = "Nachname (Firma),PLZ";
            }
            if (TryNameFirmaOptimizing(FastSearch_PLZNachname.SearchSession))
            {
                FastSearch_PLZNachname.DisplayName = "PLZ,Nachname (Firma)";
            }
            if (TryNameFirmaOptimizing(FastSearch_FirmaPLZ.SearchSession))
            {
                FastSearch_FirmaPLZ.DisplayName = "Firma (Nachname),PLZ";
            }
            if (TryNameFirmaOptimizing(FastSearch_PLZFirma.SearchSession))
            {
                FastSearch_PLZFirma.DisplayName = "PLZ,Firma (Nachname)";
            }
            TryNameFirmaOptimizing(base.FullSearchDataSetDefinition.SearchSession);
        }
        /// <summary>
        /// <see cref="OKMaskSearchForm"/> für alle Suchen. Gefiltert wird anhand des
        /// DatenVerfügbarkeitsStatus der Personen.
        /// </summary>
        public OKMaskSearch_AllSearch(IContainer container)
            : base(OKMaskSearch.Search.All, container)
        {
            // This constructor registers with the container but skips TryNameFirmaOptimizing, so
            // the display names stay as set in InitializeComponent.
            container.Add(this);
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.FastSearch_NachnamePLZ = new OKSearchDataSetDefinition(this.components);
            this.FastSearch_PLZNachname = new OKSearchDataSetDefinition(this.components);
            this.FastSearch_Kundennummer = new OKSearchDataSetDefinition(this.components);
            this.FastSearch_FirmaPLZ = new OKSearchDataSetDefinition(this.components);
            this.FastSearch_PLZFirma = new OKSearchDataSetDefinition(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.DataBaseSearch)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // DataBaseSearch
            // 
            this.DataBaseSearch.Settings.CombiSearchColumns = new string[] {
        "PLZ,Nachname",
        "Nachname,PLZ",
        "PLZ,Nachname (Firma)",
        "Nachname (Firma),PLZ",
        "Kundennummer,Nachname",
        "Nachname,Kundennummer",
        "Kundennummer,Nachname (Firma)",
        "Nachname (Firma),Kundennummer",
        "PLZ,Firma",
        "Firma,PLZ",
        "PLZ,Firma (Nachname)",
        "Firma (Nachname),PLZ",
        "Kundennummer,Firma",
        "Firma,Kundennummer",
        "Kundennummer,Firma (Nachname)",
        "Firma (Nachname),Kundennummer"};
            this.DataBaseSearch.Settings.HeaderText = "Personen - Suche";
            this.DataBaseSearch.Settings.NewButtonSplitEntries = new string[] {
        "Kunde",
        "Lieferant",
        "Vertreter"};
            this.FullSearchDataSetDefinition.Sorting = new string[] {
        "TPerson.NachName,asc",
        "TPerson.PLZ,asc"};
            // 
            // FastSearch_NachnamePLZ
            // 
            this.FastSearch_NachnamePLZ.DisplayName = "Nachname,PLZ";
            this.FastSearch_NachnamePLZ.GlobalSearchSessionName = "PersonAll_FastSearch_NachnamePLZ";
            this.FastSearch_NachnamePLZ.MyProperty = 0;
            this.FastSearch_NachnamePLZ.Sorting = new string[] {
        "TPerson.PLZ,asc",
        "TPerson.NachName,asc"};
            // 
            // FastSearch_PLZNachname
            // 
            this.FastSearch_PLZNachname.DisplayName = "PLZ,Nachname";
            this.FastSearch_PLZNachname.GlobalSearchSessionName = "PersonAll_FastSearch_NachnamePLZ";
            this.FastSearch_PLZNachname.MyProperty = 0;
            this.FastSearch_PLZNachname.Sorting = new string[] {
        "TPerson.NachName,asc",
        "TPerson.PLZ,asc"};
            // 
            // FastSearch_Kundennummer
            // 
            this.FastSearch_Kundennummer.DisplayName = "Kundennummer";
            this.FastSearch_Kundennummer.GlobalSearchSessionName = "PersonAll_FastSearch_Kundennummer";
            this.FastSearch_Kundennummer.MyProperty = 0;
            this.FastSearch_Kundennummer.Sorting = new string[] {
        "TPersonFremdZusaetze.Nummer,asc",
        "TPerson.NachName,asc"};
            // 
            // FastSearch_FirmaPLZ
            // 
            this.FastSearch_FirmaPLZ.DisplayName = "Firma,PLZ";
            this.FastSearch_FirmaPLZ.GlobalSearchSessionName = "PersonAll_FastSearch_NachnamePLZ";
            this.FastSearch_FirmaPLZ.MyProperty = 0;
            this.FastSearch_FirmaPLZ.Sorting = new string[] {
        "TPerson.PLZ,asc",
        "TPerson.Firma,asc"};
            // 
            // FastSearch_PLZFirma
            // 
            this.FastSearch_PLZFirma.DisplayName = "PLZ,Firma";
            this.FastSearch_PLZFirma.GlobalSearchSessionName = "PersonAll_FastSearch_NachnamePLZ";
            this.FastSearch_PLZFirma.MyProperty = 0;
            this.FastSearch_PLZFirma.Sorting = new string[] {
        "TPerson.Firma,asc",
        "TPerson.PLZ,asc"};
            this.FastSearchDataSets.Add(FastSearch_FirmaPLZ);
            this.FastSearchDataSets.Add(FastSearch_PLZFirma);
            this.FastSearchDataSets.Add(FastSearch_NachnamePLZ);
            this.FastSearchDataSets.Add(FastSearch_PLZNachname);
            this.FastSearchDataSets.Add(FastSearch_Kundennummer);
            
            ((System.ComponentModel.ISupportInitialize)(this.DataBaseSearch)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }
    }
}
