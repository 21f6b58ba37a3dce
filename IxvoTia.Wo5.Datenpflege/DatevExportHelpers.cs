/*
 * Strips every character outside a fixed allowed set from document and account fields.
 */
using System.Text.RegularExpressions;

namespace IxvoTia.Wo5.Datenpflege
{
    static public class DatevExportHelpers
    {
        static public string Clean_Belegfeld(string Belegfeld)
        {
            // Keeps only ASCII letters, digits and / $ & % * + -, so "RE 17/ä" becomes "RE17/".
            string Regex = "[^\\/0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ$&%*+-]";
            return System.Text.RegularExpressions.Regex.Replace(Belegfeld, Regex, "").Trim();
        }

        static public string Clean_Kontofeld(string Kontofeld)
        {
            // Removes everything but digits, so "12-00" becomes "1200".
            string Regex = "[^0123456789]";
            return System.Text.RegularExpressions.Regex.Replace(Kontofeld, Regex, "").Trim();
        }
    }
}
