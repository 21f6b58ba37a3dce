/*
 * Tests whether a name ends in .mem, .grid, .bo, .bl or .names, in any letter case, with nothing
 * after the extension.
 */
namespace IxvoTia.RegularExpression
{
    using System.Text.RegularExpressions;

    public class MementoFileExtensionParser : Regex
    {
        public MementoFileExtensionParser()
            : base("\\.(mem|grid|bo|bl|names)$", RegexOptions.IgnoreCase)
        {
        }
    }
}
