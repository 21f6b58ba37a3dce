/*
 * Keeps one process-wide string that can be assigned only once and checks candidate strings
 * against it.
 */
using System;

namespace IxvoTia.OfficeKit.Build
{
    /// <summary>
    /// Klasse ermöglich demTester ein KVDerivat mit dem LizenzDerivat zu vergleichen.
    /// </summary>
    public static class LicenseDerivat
    {
        private static string _value;

        public static string Value
        {
            get
            {
                return _value;
            }

            set
            {
                // A null assignment leaves it unset, so a later assignment still succeeds.
                if (IsSetLicenseDerivat) throw new InvalidProgramException("Licensederivat darf nur einmal gesetzt werden!");
                _value = value;
            }
        }

        public static bool IsSetLicenseDerivat
        {
            get
            {
                return _value != null;
            }
        }

        public static bool IsValid(string derivat)
        {
            // With Value "A": null, "" and "A" pass, "B" fails; with nothing set, all pass.
            return !IsSetLicenseDerivat || String.IsNullOrEmpty(derivat) || derivat.Equals(Value);
        }
    }
}
