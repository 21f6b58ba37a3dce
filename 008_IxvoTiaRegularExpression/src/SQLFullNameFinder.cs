using System;
using System.Collections;
using System.Text.RegularExpressions;
using IxvoTia.RegularExpression;

namespace IxvoTia.RegularExpression
{
	/// <summary>
	/// This regular expression will identify some [bla].[foo] in a text. 
	/// </summary>
	public class SQLFullNameFinder : Regex
{
	/// <summary>
	/// construction routine the rexexp
	/// </summary>
	public SQLFullNameFinder()
	{
		pattern = "\\[(?<Qualifier>(?>\\w(\\s?\\w)*))\\]\\.\\[(?<Name>(?>\\w(\\s?\\w)*))\\]";
		roptions = System.Text.RegularExpressions.RegexOptions.ExplicitCapture;
		factory = new SQLFullNameFinderFactory13();
		capnames = new Hashtable();
		capnames.Add("Qualifier", 1);
		capnames.Add("Name", 2);
		capnames.Add("0", 0);
		capslist = new System.String[] {
			"0", 
			"Qualifier", 
			"Name"};
		capsize = 3;
		InitializeReferences();
	}
}

}
