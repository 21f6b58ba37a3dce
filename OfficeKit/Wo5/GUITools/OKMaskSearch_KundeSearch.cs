/*
 * Configures the Kunde search: database combination columns, header text, a full-search sort order
 * and five fast-search definitions. Each definition has a display name, a global session name and
 * a sort order written as column,direction pairs. The parameterless constructor then lets
 * TryNameFirmaOptimizing decide, per search session, whether the name and company searches get
 * display names with a parenthesised second column.
 */
using System.Windows.Forms;
using System.ComponentModel;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.Wo5.Constants;

namespace IxvoTia.Wo5.GUITools
{
    public sealed class OKMaskSearch_KundeSearch : OKMaskSearchSearches
    {
        private IContainer components;


        #region --- Komponenten -------------------------------------------------



        private OKSearchDataSetDefinition FastSearch_PLZNachname;

        private OKSearchDataSetDefinition FastSearch_NachnamePLZ;

        private OKSearchDataSetDefinition FastSearch_Kundennummer;

        private OKSearchDataSetDefinition FastSearch_PLZFirma;

        private OKSearchDataSetDefinition FastSearch_FirmaPLZ;

        #endregion



        #region --- Konstruktor -------------------------------------------------


        public OKMaskSearch_KundeSearch()
            : base(OKMaskSearch.Search.Kunde)
        {
            InitializeComponent();
            // Each replacement display name matches an entry in CombiSearchColumns, such as
            // Nachname (Firma),PLZ. When the call returns false, the name set in
            // InitializeComponent stays.
            if (this.TryNameFirmaOptimizing(FastSearch_NachnamePLZ.SearchSession))
            {
                this.FastSearch_NachnamePLZ.DisplayName = "Nachname (Firma),PLZ";
            }
            if (this.TryNameFirmaOptimizing(this.FastSearch_PLZNachname.SearchSession))
            {
                this.FastSearch_PLZNachname.DisplayName = "PLZ,Nachname (Firma)";
            }

            if (this.TryNameFirmaOptimizing(FastSearch_FirmaPLZ.SearchSession))
            {
                this.FastSearch_FirmaPLZ.DisplayName = "Firma (Nachname),PLZ";
            }
            if (this.TryNameFirmaOptimizing(this.FastSearch_PLZFirma.SearchSession))
            {
                this.FastSearch_PLZFirma.DisplayName = "PLZ,Firma (Nachname)";
            }
            // The result for the full search is ignored.
            this.TryNameFirmaOptimizing(FullSearchDataSetDefinition.SearchSession);
        }


        public OKMaskSearch_KundeSearch(IContainer container)
            : base(OKMaskSearch.Search.Kunde, container)
        {
            ///
            /// Required for Windows.Forms Class Composition Designer support
            ///
            container.Add(this);

            // This constructor does not call TryNameFirmaOptimizing, so its display names stay as
            // InitializeComponent sets them.
            InitializeComponent();
        }


        #endregion


        #region --- Dispose -------------------------------------------------


        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #endregion




        /// <summary>
        /// Four of the five definitions share one global session name. FastSearchDataSets receives
        /// them in a different order from their creation, with Kundennummer last.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.FastSearch_PLZNachname = new OKSearchDataSetDefinition(components);
            this.FastSearch_NachnamePLZ = new OKSearchDataSetDefinition(components);
            this.FastSearch_Kundennummer = new OKSearchDataSetDefinition(components);
            this.FastSearch_PLZFirma = new OKSearchDataSetDefinition(components);
            this.FastSearch_FirmaPLZ = new OKSearchDataSetDefinition(components);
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
            this.DataBaseSearch.Settings.HeaderText = "Kunden - Suche";
            this.DataBaseSearch.Settings.NewButtonSplitEntries = new string[] {
            ""};
            // 
            // FullSearchDataSetDefinition
            // 
            this.FullSearchDataSetDefinition.Sorting = new string[] {
            "TPerson.NachName,asc",
            "TPerson.PLZ,asc"};
            // 
            // FastSearch_PLZNachname
            // 
            this.FastSearch_PLZNachname.DisplayName = "PLZ,Nachname";
            this.FastSearch_PLZNachname.GlobalSearchSessionName = "KundeAll_FastSearch_NachnamePLZ";
            this.FastSearch_PLZNachname.MyProperty = 0;
            this.FastSearch_PLZNachname.Sorting = new string[] {
            "TPerson.PLZ,asc",
            "TPerson.NachName,asc"};
            // 
            // FastSearch_NachnamePLZ
            // 
            this.FastSearch_NachnamePLZ.DisplayName = "Nachname,PLZ";
            this.FastSearch_NachnamePLZ.GlobalSearchSessionName = "KundeAll_FastSearch_NachnamePLZ";
            this.FastSearch_NachnamePLZ.MyProperty = 0;
            this.FastSearch_NachnamePLZ.Sorting = new string[] {
            "TPerson.NachName,asc",
            "TPerson.PLZ,asc"};
            // 
            // FastSearch_Kundennummer
            // 
            this.FastSearch_Kundennummer.DisplayName = "Kundennummer";
            this.FastSearch_Kundennummer.GlobalSearchSessionName = "KundeAll_FastSearch_Kundennummer";
            this.FastSearch_Kundennummer.MyProperty = 0;
            this.FastSearch_Kundennummer.Sorting = new string[] {
            "TPersonFremdZusaetze.Nummer,asc",
            "TPerson.NachName,asc"};
            // 
            // FastSearch_PLZFirma
            // 
            this.FastSearch_PLZFirma.DisplayName = "PLZ,Firma";
            this.FastSearch_PLZFirma.GlobalSearchSessionName = "KundeAll_FastSearch_NachnamePLZ";
            this.FastSearch_PLZFirma.MyProperty = 0;
            this.FastSearch_PLZFirma.Sorting = new string[] {
            "TPerson.PLZ,asc",
            "TPerson.Firma,asc"};
            // 
            // FastSearch_FirmaPLZ
            // 
            this.FastSearch_FirmaPLZ.DisplayName = "Firma,PLZ";
            this.FastSearch_FirmaPLZ.GlobalSearchSessionName = "KundeAll_FastSearch_NachnamePLZ";
            this.FastSearch_FirmaPLZ.MyProperty = 0;
            this.FastSearch_FirmaPLZ.Sorting = new string[] {
            "TPerson.Firma,asc",
            "TPerson.PLZ,asc"};
            // 
            // FastSearchDataSets
            // 
            this.FastSearchDataSets.Add(this.FastSearch_FirmaPLZ);
            this.FastSearchDataSets.Add(this.FastSearch_PLZFirma);
            this.FastSearchDataSets.Add(this.FastSearch_NachnamePLZ);
            this.FastSearchDataSets.Add(this.FastSearch_PLZNachname);
            this.FastSearchDataSets.Add(this.FastSearch_Kundennummer);
            ((System.ComponentModel.ISupportInitialize)(this.DataBaseSearch)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }


    }
}
