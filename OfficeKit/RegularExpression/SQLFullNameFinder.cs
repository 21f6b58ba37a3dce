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
	    : base("\\[(?<Qualifier>(?>\\w(\\s?\\w)*))\\]\\.\\[(?<Name>(?>\\w(\\s?\\w)*))\\]", System.Text.RegularExpressions.RegexOptions.ExplicitCapture)
	{
	}
}

}
