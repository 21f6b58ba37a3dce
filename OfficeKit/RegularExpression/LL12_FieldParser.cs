/*
 * Matches a whole dotted field reference, splitting the dot-ended leading segments into Path and
 * the last name into Field.
 */
namespace IxvoTia.RegularExpression
{
    public class LL12_FieldParser : System.Text.RegularExpressions.Regex
    {
        public LL12_FieldParser ()
            : base ("^(?<Path>(((\\w+)( +\\w+)*)\\.)*)(?<Field>((\\w+)( +\\w+)*)(\\((\\w+)( +\\w+)*\\))?)$", System.Text.RegularExpressions.RegexOptions.ExplicitCapture)
        {
        }
    }
}
