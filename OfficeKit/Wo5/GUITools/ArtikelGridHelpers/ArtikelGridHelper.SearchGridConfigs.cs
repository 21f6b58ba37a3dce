/*
 * Keeps the article helper's search settings: flags that choose which fields an article search
 * looks in, and a sequence that pairs each packaged search setting with the setter that writes it
 * back.
 */
namespace IxvoTia.Wo5.GUITools.ArtikelGridHelpers
{
    public partial class ArtikelGridHelper
    {
        private sealed partial class SearchGridConfigs
        {
            // Which fields the article search looks in; by default the number and the description.
            internal bool cbUserArtikelSearch;
            internal bool cbWorkAreaArtikelSearch;
            internal bool cbCustomerGroupArtikelSearch;
            internal bool cbArtikelTypSearch;
            internal bool cbArtikelNummerStompingSearch;
            internal bool cbHerstellerNummerSearch;
            internal bool cbArtikelNummerSearch = true;
            internal bool cbArtikelBezeichnungSearch = true;
            internal bool cbArtikelKategorieSearch;
            internal bool cbHerstellerSearch;
            internal bool cbLocationSearch;

            /// <summary>
            /// The stored search settings, each a memento of its own.
            /// </summary>
            private System.Collections.Generic.IEnumerable<Accessor> Accessors
            {
                // The iterator runs again on every enumeration, so each pass builds new Accessor
                // objects and nothing is cached between passes.
                get
                {
                    // Eleven pairs in a fixed order, which is the order any loop over Accessors
                    // sees them; each pairs a setting with its own setter.
                    yield return new Accessor(PackagedArtikelSearch, SetPackagedArtikelSearch);
                    yield return new Accessor(PackagedArtikelSearch_ExtraView, SetPackagedArtikelSearch_ExtraView);
                    yield return new Accessor(PackagedEinzelArtikelSearch, SetPackagedEinzelArtikelSearch);
                    yield return new Accessor(PackagedEinzelArtikelSearch_ExtraView, SetPackagedEinzelArtikelSearch_ExtraView);
                    yield return new Accessor(PackagedKombiArtikelSearch, SetPackagedKombiArtikelSearch);
                    yield return new Accessor(PackagedKombiArtikelSearch_ExtraView, SetPackagedKombiArtikelSearch_ExtraView);
                    yield return new Accessor(PackagedEinheitSearch, SetPackagedEinheitSearch);
                    // Only the article, single-article and combi searches come with an ExtraView
                    // pair; the unit, drop-down, VAT and price searches have one entry each.
                    yield return new Accessor(PackagedArtikelDropDownSearch, SetPackagedArtikelDropDownSearch);
                    yield return new Accessor(PackagedFreitextDropDownSearch, SetPackagedFreitextDropDownSearch);
                    yield return new Accessor(PackagedMWStSearch, SetPackagedMWStSearch);
                    yield return new Accessor(PackagedPreisSearch, SetPackagedPreisSearch);
                }
            }
        }
    }
}
