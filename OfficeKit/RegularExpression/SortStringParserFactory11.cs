/*
 * Factory installed by the SortStringParser constructor; each CreateInstance call builds a new
 * SortStringParserRunner11.
 */
using System.Text.RegularExpressions;
using IxvoTia.RegularExpression;

namespace IxvoTia.RegularExpression
{
	/// <summary>
	/// Custom runner backcomp factory
	/// </summary>
	internal class SortStringParserFactory11 : RegexRunnerFactory
{
	protected override RegexRunner CreateInstance()
	{
		return new SortStringParserRunner11();
	}
}

}
