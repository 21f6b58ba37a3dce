/*
 * Splits a localhost URL with a grid, bo or view scheme into its target, folder path, three-part
 * ID and optional query.
 */
namespace IxvoTia.RegularExpression
{
    using IxvoTia.RegularExpression;
    using System.Text.RegularExpressions;

    public class URLParser_DataSetDefinition : Regex
    {
        public URLParser_DataSetDefinition()
            : base("^(?'Target'grid|bo|view)://localhost/(?'Path'(\\w:/)?((\\w|\\s)(\\.?(\\w|\\s))*/)+)(?'ID'(\\w+)\\.(\\w+)\\.(\\w+))(\\?(?'Query'.*))?$", RegexOptions.ExplicitCapture)
        {
        }
    }
}
