/*
 * Holds per-day paired incoming and outgoing decimal amounts for four channels, plus opening and
 * closing balances and a locked flag, and derives two totals from them. Equality and hashing go by
 * these values; the row-provider delegate is left out of both.
 */
namespace IxvoTia.Wo5.Buchhaltung
{
	public struct TagesabschlussData
	{
		public decimal BAR_Ein, BAR_Aus, BANK_Ein, BANK_Aus,
			PRIVAT_Ein, PRIVAT_Aus, MANUELL_Ein, MANUELL_Aus, Anfangsstand, Endstand;

        public decimal UmsatzBerechnet  {get {
            return Endstand - Anfangsstand;
            }
        }
        public decimal KassenEinlagen {
            get {
                // Sums outflow minus inflow per channel and negates it. With BAR_Ein 100, BAR_Aus
                // 30 and all else zero, the result is -(30-100) = 70. MANUELL_Ein does not enter
                // the sum.
                return -(BAR_Aus - BAR_Ein
                        + BANK_Aus - BANK_Ein
                        + PRIVAT_Aus - PRIVAT_Ein
                        + MANUELL_Aus);
            }
        }

        public bool gesperrt;

        public GetKassenBuchDetailRowsHandler GetKassenbuchPositionen { get; set; }

        #region generated Equals methods
        public override bool Equals(object obj) {

            if (!(obj is TagesabschlussData))
                return false;
            TagesabschlussData other = (TagesabschlussData)obj;

            // Compares the ten amounts and gesperrt; GetKassenbuchPositionen is ignored, so two
            // values differing only in their delegate are equal.
            return BAR_Ein == other.BAR_Ein
                && BAR_Aus == other.BAR_Aus
                && BANK_Ein == other.BANK_Ein
                && BANK_Aus == other.BANK_Aus
                && PRIVAT_Ein == other.PRIVAT_Ein
                && PRIVAT_Aus == other.PRIVAT_Aus
                && MANUELL_Ein == other.MANUELL_Ein
                && MANUELL_Aus == other.MANUELL_Aus
                && Anfangsstand == other.Anfangsstand
                && Endstand == other.Endstand
                && gesperrt == other.gesperrt;

        }

        public override int GetHashCode() {
            // Both derived totals come only from fields that Equals compares, so equal values
            // always hash alike.
            return this.UmsatzBerechnet .GetHashCode() ^ KassenEinlagen .GetHashCode();
        }
        #endregion
    }
}
