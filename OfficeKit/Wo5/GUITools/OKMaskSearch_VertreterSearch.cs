/*
 * Builds the representative search on top of OKMaskSearchSearches. The base constructor first
 * creates the shared database search and the full-search definition, then this class's
 * InitializeComponent adds five fast-search definitions, the combined search columns and the
 * sortings. After that, the parameterless constructor tries to add a merged surname/company column
 * to each of the four surname- or company-based sessions and to the full search. It renames a
 * definition only when its SQL was actually rewritten.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Krypton.Navigator;

using IxvoTia.OfficeKit;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Logon;


using IxvoTia.Wo5.Constants;

namespace IxvoTia.Wo5.GUITools
{
    /// <summary>
    /// Search for Search.Vertreter with fast searches by postcode, surname, company and customer
    /// number. Surname and company are merged wherever the session SQL allows it.
    /// </summary>
    public sealed class OKMaskSearch_VertreterSearch : OKMaskSearchSearches
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Created in InitializeComponent on this class's own container, which is separate from the
        /// base class's container.
        /// </summary>
        private OKSearchDataSetDefinition FastSearch_PLZNachname;
        private OKSearchDataSetDefinition FastSearch_NachnamePLZ;
        private OKSearchDataSetDefinition FastSearch_Kundennummer;
        private OKSearchDataSetDefinition FastSearch_PLZFirma;
        private OKSearchDataSetDefinition FastSearch_FirmaPLZ;

        #region IDisposable Member

        /// <summary>
        /// Disposes this class's container, then lets the base dispose its own container.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion IDisposable Member

        #region Component Designer generated code
        
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();

            FastSearch_PLZNachname = new OKSearchDataSetDefinition(components);
            FastSearch_NachnamePLZ = new OKSearchDataSetDefinition(components);
            FastSearch_Kundennummer = new OKSearchDataSetDefinition(components);
            FastSearch_PLZFirma = new OKSearchDataSetDefinition(components);
            FastSearch_FirmaPLZ = new OKSearchDataSetDefinition(components);
            ((System.ComponentModel.ISupportInitialize)(this.DataBaseSearch)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();

            DataBaseSearch.Settings.CombiSearchColumns = new string[] {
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
            DataBaseSearch.Settings.HeaderText = "Vertreter - Suche";
            DataBaseSearch.Settings.NewButtonSplitEntries = new string[] {
                ""};
            FullSearchDataSetDefinition.Sorting = new string[] {
                "TPerson.NachName,asc",
                "TPerson.PLZ,asc"};
            FastSearch_PLZNachname.DisplayName = "PLZ,Nachname";
            FastSearch_PLZNachname.GlobalSearchSessionName = "VertreterAll_FastSearch_NachnamePLZ";
            FastSearch_PLZNachname.MyProperty = 0;
            FastSearch_PLZNachname.Sorting = new string[] {
                "TPerson.PLZ,asc",
                "TPerson.NachName,asc"};
            FastSearch_NachnamePLZ.DisplayName = "Nachname,PLZ";
            FastSearch_NachnamePLZ.GlobalSearchSessionName = "VertreterAll_FastSearch_NachnamePLZ";
            FastSearch_NachnamePLZ.MyProperty = 0;
            FastSearch_NachnamePLZ.Sorting = new string[] {
                "TPerson.NachName,asc",
                "TPerson.PLZ,asc"};
            FastSearch_Kundennummer.DisplayName = "Kundennummer";
            FastSearch_Kundennummer.GlobalSearchSessionName = "VertreterAll_FastSearch_Kundennummer";
            FastSearch_Kundennummer.MyProperty = 0;
            FastSearch_Kundennummer.Sorting = new string[] {
                "TPersonFremdZusaetze.Nummer,asc",
                "TPerson.NachName,asc"};
            FastSearch_PLZFirma.DisplayName = "PLZ,Firma";
            FastSearch_PLZFirma.GlobalSearchSessionName = "VertreterAll_FastSearch_NachnamePLZ";
            FastSearch_PLZFirma.MyProperty = 0;
            FastSearch_PLZFirma.Sorting = new string[] {
                "TPerson.PLZ,asc",
                "TPerson.Firma,asc"};
            FastSearch_FirmaPLZ.DisplayName = "Firma,PLZ";
            FastSearch_FirmaPLZ.GlobalSearchSessionName = "VertreterAll_FastSearch_NachnamePLZ";
            FastSearch_FirmaPLZ.MyProperty = 0;
            FastSearch_FirmaPLZ.Sorting = new string[] {
                "TPerson.Firma,asc",
                "TPerson.PLZ,asc"};

            FastSearchDataSets.Add(FastSearch_FirmaPLZ);
            FastSearchDataSets.Add(FastSearch_PLZFirma);
            FastSearchDataSets.Add(FastSearch_NachnamePLZ);
            FastSearchDataSets.Add(FastSearch_PLZNachname);
            FastSearchDataSets.Add(FastSearch_Kundennummer);
            ((System.ComponentModel.ISupportInitialize)(this.DataBaseSearch)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }

        #endregion Component Designer generated code


        /// <summary>
        /// The base constructor has already run the base InitializeComponent. This one must run
        /// before the optimizing calls, which need the definitions it creates.
        /// </summary>
        public OKMaskSearch_VertreterSearch()
            : base(OKMaskSearch.Search.Vertreter)
        {
            this.InitializeComponent();

            if (TryNameFirmaOptimizing(FastSearch_NachnamePLZ.SearchSession))
            {
                // The new display names match entries in
                // DataBaseSearch.Settings.CombiSearchColumns and change only when the SQL was
                // rewritten.
                FastSearch_NachnamePLZ.DisplayName = "Nachname (Firma),PLZ";
            }
            // Each attempt is independent; a session whose SQL is not rewritten keeps its
            // MaxRowCount and its plain display name.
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

            // The full search is rewritten too, but it has no display name to change.
            TryNameFirmaOptimizing(FullSearchDataSetDefinition.SearchSession);

        }

        /// <summary>
        /// Unlike the parameterless constructor, this one runs no surname/company rewriting, so the
        /// display names stay as InitializeComponent set them.
        /// </summary>
        public OKMaskSearch_VertreterSearch(System.ComponentModel.IContainer container)
            : base(OKMaskSearch.Search.Vertreter, container)
        {
            container.Add(this);

            this.InitializeComponent();
        }
    }
}
