/*
 * Matches each Windows-style carriage-return line-feed pair, so a lone \r or \n is never found.
 */
namespace IxvoTia.RegularExpression
{
    using System.Text.RegularExpressions;

    public class FindLineBreakesParser : Regex
    {
        public FindLineBreakesParser()
            : base("\\r\\n", RegexOptions.ExplicitCapture)
        {
        }
    }
}
