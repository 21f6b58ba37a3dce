using System.Text.RegularExpressions;
using IxvoTia.RegularExpression;

namespace IxvoTia.RegularExpression
{
	/// <summary>
	/// This regulat expression will identify the {MAX} parameters
	/// </summary>
	public class SqlConditionPatternFinder : Regex
{
	/// <summary>
	/// construction routine the rexexp
	/// </summary>
	public SqlConditionPatternFinder()
	{
		pattern = "(\\{[A-Z]+\\})";
		roptions = System.Text.RegularExpressions.RegexOptions.ExplicitCapture;
		factory = new SqlConditionPatternFinderFactory12();
		capsize = 1;
		InitializeReferences();
	}
}

}
