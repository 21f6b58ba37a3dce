namespace IxvoTia.Wo5.Zahlungsverkehr {
    public static class ZAHelpers {
        /// <summary>
        /// A Brutto that is neither a boxed decimal nor a boxed double, null included, yields 0.
        /// </summary>
        public static decimal CalculateNetto(
            object Brutto,
            object Skonto) {

            decimal decBrutto = 0;
            // Skonto counts only as a boxed double or decimal; anything else, null included,
            // becomes 0.
            decimal decSkonto = ((Skonto is double) ? (decimal)(double)Skonto : ((Skonto is decimal) ? (decimal)Skonto : (decimal)0));

            if (Brutto is decimal)
            {
                decBrutto = OfficeKit.Shared.Calculations.ReduceByPercentage((decimal)Brutto, decSkonto);
            }
            else if (Brutto is double)
            {
                // Unboxes to double first, because a boxed double cannot be cast directly to
                // decimal.
                decBrutto = OfficeKit.Shared.Calculations.ReduceByPercentage((decimal)(double)(double)Brutto, decSkonto);
            }

            return decBrutto;
        }
    }
}
