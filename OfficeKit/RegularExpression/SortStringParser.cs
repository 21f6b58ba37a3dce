using System;
using System.Collections;
using System.Text.RegularExpressions;
using IxvoTia.RegularExpression;

namespace IxvoTia.RegularExpression
{
	/// <summary>
	/// Succeeded into parsing a string seperated in MMMM[.:]MMMM[.:]MMMM... got from a treestorable
	/// </summary>
	public class SortStringParser : Regex
{
	/// <summary>
	/// construct the expression
	/// </summary>
	public SortStringParser()
	{
		pattern = "^(?<Main>\\d\\d\\d\\d)((?<Seperator>(\\.|\\:))(?<Sub>\\d\\d\\d\\d))*$";
		roptions = System.Text.RegularExpressions.RegexOptions.ExplicitCapture;
		factory = new SortStringParserFactory11();
		capnames = new Hashtable();
		capnames.Add("Sub", 3);
		capnames.Add("Seperator", 2);
		capnames.Add("0", 0);
		capnames.Add("Main", 1);
		capslist = new System.String[] {
			"0", 
			"Main", 
			"Seperator", 
			"Sub"};
		capsize = 4;
		InitializeReferences();
	}
}

}
