/*
 * Declares the searches, lookup definitions and triggers of the article grid helper; its other
 * code matches the triggers' column names to switch dropdown search per row type and compares
 * command triggers by reference to pick the editor for new items.
 */
namespace IxvoTia.Wo5.GUITools.ArtikelGridHelpers
{
    /// <summary>
    /// The components InitializeComponent (ArtikelGridHelper.Designer.cs) creates: the article
    /// searches, their definitions and the triggers bound to the grid's columns and commands.
    /// </summary>
    public partial class ArtikelGridHelper
    {
        private IxvoTia.Wo5.GUITools.OKDataBaseSearch DataBaseSearchArtikel;
        private IxvoTia.Wo5.GUITools.OKDataBaseSearch DataBaseSearch_ArtikelPreis;
        private IxvoTia.Wo5.GUITools.OKDataBaseSearch Lokup_Einheit;
        private IxvoTia.Wo5.GUITools.OKDataBaseSearchDefinition_Lookup Lookup_Einheit_Definition;
        private IxvoTia.Wo5.GUITools.OKDataBaseSearch Lookup_MWSt;
        private IxvoTia.Wo5.GUITools.OKDataBaseSearchDefinition_Lookup Lookup_MWSt_Definition;
        private IxvoTia.Wo5.GUITools.OKSearchDataSetDefinition_PluginOwned SearchDataSetDefinitionArtikelFull;
        private IxvoTia.Wo5.GUITools.OKSearchDataSetDefinition_PluginOwned SearchDataSetDefinitionArtikelPreisFull;
        private IxvoTia.Wo5.GUITools.OKSearchDataSetDefinition_PluginOwned SearchDataSetDefinition_ArtikelCombiFast;
        private IxvoTia.Wo5.GUITools.OKSearchDataSetDefinition_PluginOwned SearchDataSetDefinition_ArtikelFast;
        private IxvoTia.Wo5.GUITools.OKSearchDataSetDefinition_PluginOwned SearchDataSetDefinition_ArtikelFastDrop;
        /// <summary>
        /// Offers dropdown search on Artikel, AlternativArtikel, Kopfzeile and FreierArtikel rows;
        /// as sender of a new request, its owner's NewButtonText_DropDownMode chooses Freitext or
        /// Einzelartikel.
        /// </summary>
        private IxvoTia.Wo5.GUITools.OKDataBaseSearch.SearchTrigger_DGVColumnOptional searchTrigger_ArtikelBezeichnung;
        /// <summary>
        /// These three command triggers are told apart by reference; only the Combi one defaults to
        /// Artikelkombination, and their owners' NewButtonSubTypes may override the type.
        /// </summary>
        private IxvoTia.Wo5.GUITools.OKDataBaseSearch.SearchTrigger_Command searchTrigger_ArtikelFull;
        private IxvoTia.Wo5.GUITools.OKDataBaseSearch.SearchTrigger_Command searchTrigger_ArtikelFull_Combi;
        private IxvoTia.Wo5.GUITools.OKDataBaseSearch.SearchTrigger_Command searchTrigger_ArtikelFull_Single;
        private IxvoTia.Wo5.GUITools.OKDataBaseSearch.SearchTrigger_DGVColumnSearchOnly searchTrigger_ArtikelNummer;
        /// <summary>
        /// Price triggers never search on FreierArtikel rows; this one is also off when the owner's
        /// ConfigId contains Bestellung.
        /// </summary>
        private IxvoTia.Wo5.GUITools.OKDataBaseSearch.SearchTrigger_DGVColumnOptional searchTrigger_ArtikelPreis;
        private IxvoTia.Wo5.GUITools.OKDataBaseSearch.SearchTrigger_DGVColumnOptional searchTrigger_ArtikelPreisBrutto;
        private IxvoTia.Wo5.GUITools.OKDataBaseSearch.SearchTrigger_DGVColumnOptional searchTrigger_ArtikelPreisNetto;
        /// <summary>
        /// Unit and VAT lookups stay searchable on any editable column, whatever the row type.
        /// </summary>
        private IxvoTia.Wo5.GUITools.OKDataBaseSearch.SearchTrigger_DGVColumnSearchOnly searchTrigger_EinheitLookup;
        private IxvoTia.Wo5.GUITools.OKDataBaseSearch.SearchTrigger_DGVColumnSearchOnly searchTrigger_MWStLookup;
    }
}
