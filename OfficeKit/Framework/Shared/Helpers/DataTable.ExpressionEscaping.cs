/*
 * Escapes a value so it can sit inside a quoted string literal of a DataColumn expression or row
 * filter. A regex finds candidate characters and a match evaluator rewrites each match. The two
 * public entry points differ only in whether '*' and '?' stay wildcards everywhere or only at the
 * very start of the value.
 */
using System.Text.RegularExpressions;

namespace IxvoTia.OfficeKit.Framework.Shared.Helpers
{
    public static class DataTableExpressionHelpers
    {
        static Regex FilterEscapes = new IxvoTia.RegularExpression.HasWildcardsParser_DataColumnExpression();

        public static string ExpressionEscapingMatchEvaluatorWithWildcards(System.Text.RegularExpressions.Match m)
        {
            return ExpressionEscapingMatchEvaluator(m, true);
        }

        public static string ExpressionEscapingMatchEvaluator(System.Text.RegularExpressions.Match m)
        {
            return ExpressionEscapingMatchEvaluator(m, false);
        }

        /// <summary>
        /// Brackets make a special character literal, and a single quote is doubled, as it must be
        /// inside a '...' literal. Any other match passes through unchanged.
        /// </summary>
        private static string ExpressionEscapingMatchEvaluator(System.Text.RegularExpressions.Match m, bool AcceptWildcards)
        {

            switch (m.Value)
            {
                case "*":
                    // m.Index is the position in the whole input, so a leading '*' survives even
                    // without wildcards: "*ab*" becomes "*ab[*]", while with wildcards both stars
                    // stay.
                    if (AcceptWildcards || m.Index == 0)
                    {
                        return m.Value;
                    }
                    return "[*]";
                case "?":
                    if (!AcceptWildcards && m.Index != 0)
                    {
                        return "[?]";
                    }
                    return m.Value;
                case "_":
                    return "[_]";
                case "%":
                    return "[%]";
                case "\"":
                    return "[\"]";
                case "'":
                    return "''";
                default:
                    return m.Value;
            }
        }

        public static string ExpressionStringLiteralEscaping(string Value)
        {
            return FilterEscapes.Replace(Value, ExpressionEscapingMatchEvaluator);
        }


        public static string ExpressionStringLiteralEscapingWithWildcards(string Value)
        {
            return FilterEscapes.Replace(Value, ExpressionEscapingMatchEvaluatorWithWildcards);
        }

    }
}
